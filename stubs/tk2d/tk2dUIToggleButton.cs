// Stand-in for 2D Toolkit's toggle buttons: tk2dUIToggleButton, tk2dUIToggleControl and the radio
// group tk2dUIToggleButtonGroup. Nothing is drawn.
// A toggle button keeps whether it is on; OnToggle is raised each time that changes, whether code sets
// IsOn or a click on the tk2dUIItem of its object flips it. In a group, at most one button is on:
// the group turns the selected one on and the others off, a click or IsOn = true on a button selects
// it, and OnChange is raised when the selected index changes. A group's buttons are the ones set in
// the scene, else the toggle buttons below it, in order.
using System;
using UnityEngine;

public class tk2dUIToggleButton : MonoBehaviour
{
    [SerializeField] bool isOn;
    internal tk2dUIToggleButtonGroup group;
    tk2dUIItem clickSource;

    public event Action<tk2dUIToggleButton> OnToggle;

    public bool IsOn
    {
        get { return isOn; }
        set
        {
            if (value && !isOn && group != null) group.Select(this);
            else SetOn(value);
        }
    }

    internal void SetOn(bool value)
    {
        if (isOn == value) return;
        isOn = value;
        if (OnToggle != null) OnToggle(this);
    }

    void OnEnable()
    {
        clickSource = GetComponent<tk2dUIItem>();
        if (clickSource != null) clickSource.OnClick += Clicked;
    }

    void OnDisable()
    {
        if (clickSource != null) clickSource.OnClick -= Clicked;
        clickSource = null;
    }

    // In a group a click only selects; alone it flips the button.
    void Clicked()
    {
        if (group != null) IsOn = true;
        else IsOn = !isOn;
    }
}

public class tk2dUIToggleControl : tk2dUIToggleButton
{
}

public class tk2dUIToggleButtonGroup : MonoBehaviour
{
    [SerializeField] tk2dUIToggleButton[] toggleBtns;
    [SerializeField] int selectedIndex;

    public event Action<tk2dUIToggleButtonGroup> OnChange;

    public tk2dUIToggleButton[] ToggleBtns
    {
        get
        {
            if (toggleBtns == null || toggleBtns.Length == 0) toggleBtns = GetComponentsInChildren<tk2dUIToggleButton>(true);
            foreach (tk2dUIToggleButton button in toggleBtns)
                if (button != null) button.group = this;
            return toggleBtns;
        }
    }

    public int SelectedIndex
    {
        get { return selectedIndex; }
        set
        {
            bool changed = value != selectedIndex;
            selectedIndex = value;
            ShowSelected();
            if (!changed) return;
            if (OnChange != null) OnChange(this);
        }
    }

    void Awake()
    {
        ShowSelected();
    }

    internal void Select(tk2dUIToggleButton button)
    {
        int index = Array.IndexOf(ToggleBtns, button);
        if (index >= 0) SelectedIndex = index;
        else button.SetOn(true);
    }

    // The others go off before the selected one comes on.
    void ShowSelected()
    {
        tk2dUIToggleButton[] buttons = ToggleBtns;
        for (int i = 0; i < buttons.Length; i++)
            if (i != selectedIndex && buttons[i] != null) buttons[i].SetOn(false);
        if (selectedIndex >= 0 && selectedIndex < buttons.Length && buttons[selectedIndex] != null) buttons[selectedIndex].SetOn(true);
    }
}
