/*
 * Base class for tk2d alert panels with a title, a description and yes, no and close buttons.
 * Start wires button clicks to virtual handlers and subscribes to language changes, and OnDestroy
 * undoes the language subscription. Each handler plays a click sound if enabled, destroys the
 * panel when its flags allow it, and then calls the matching public delegate with this panel. The
 * three flags control closing: MakePanelNotClosable clears them, so the buttons and Escape leave
 * the panel open while delegates still run.
 */
using UnityEngine;
using System;

public class AlertPanelScript : PanelScript {
	
	#region UI elements
    public tk2dUIItem yesButton;
    public tk2dUIItem noButton;
    public tk2dUIItem smallCloseButton;
    public tk2dUIItem bigCloseButton;
    public tk2dTextMesh title;
    public tk2dTextMesh description;
    public tk2dTextMesh yesButtonText;
    public tk2dTextMesh noButtonText;
    public tk2dSlicedSprite bgSprite;
	#endregion

    #region Delegate declarations
    /// <summary>
    /// Each delegate receives the panel itself, so one handler can serve several panels. It runs
    /// after the panel has already been asked to destroy itself.
    /// </summary>
    public delegate void YesButtonDelegate (PanelScript iPanelScript);
	public YesButtonDelegate yesButtonDelegate;
	
	public delegate void NoButtonDelegate (PanelScript iPanelScript);
	public NoButtonDelegate noButtonDelegate;
	
	public delegate void CloseButtonDelegate(PanelScript iPanelScript);
	public CloseButtonDelegate closeButtonDelegate;
	#endregion
	
	public bool playClickSound = true; // Default should always be true
	/// <summary>
	/// While true, yes and no clicks destroy the panel. Escape also needs it, together with
	/// bigCloseButtonNeedToDestroyPanel.
	/// </summary>
	public bool pressButtonDestroyPanel = true;
	/// <summary>
	/// Needed both for Escape and for the big close button to destroy the panel.
	/// </summary>
	public bool bigCloseButtonNeedToDestroyPanel = true;
	
	/// <summary>
	/// Margin subtracted from the background width when limiting text width; it is in world units,
	/// not pixels.
	/// </summary>
	private readonly float PANEL_TEXT_BORDER_SIZE = 0.5f; // In Unity Unit
	/// <summary>
	/// z given to every object that SetGOToNewLocation moves, replacing the object's own z.
	/// </summary>
	private float defaultButtonZ = -0.02f;
	#region Unity MonoBehaviour functions
	// Use this for initialization
	protected override void Start () {
		base.Start();
        if (yesButton != null)
        {
            // The null checks let panel prefabs leave out any button.
            yesButton.OnClick += YesButtonHandler;
        }
        if (noButton != null)
        {
            noButton.OnClick += NoButtonHandler;
        }
        if (smallCloseButton != null)
        {
            smallCloseButton.OnClick += SmallCloseButtonHandler;
        }
        if (bigCloseButton != null)
        {
        }
		// Register delegates
		GameController.instance.LanguageChangedDelegate += UpdateLanguage;
		// Set Language
		UpdateLanguage(LocalizationModel.instance.currentLanguage);
	}
	protected virtual void Update () {
		// Escape, which Unity also raises for the Android back key, closes the panel only when
		// both flags are true, so a panel made not closable ignores it. No delegate is called on
		// this path.
		if (bigCloseButtonNeedToDestroyPanel && pressButtonDestroyPanel && Input.GetKeyDown(KeyCode.Escape))
		{
			if (playClickSound)
			{
				AudioController.instance.PlaySound(SoundEnum.Click);
			}
			Destroy();
		}
	}
	protected override void OnDestroy()
	{
		// Unsubscribes before the base teardown so GameController no longer calls UpdateLanguage
		// on this panel.
		GameController.instance.LanguageChangedDelegate -= UpdateLanguage;
		base.OnDestroy();
	}
	#endregion

	#region Virtual functions
	
	/// <summary>
	/// The font is set before the text so the text renders with the current language's font. Button
	/// text is shown as given, while SetTitle and SetDescription treat their input as a
	/// localization key.
	/// </summary>
	public virtual void SetYesButtonText(string iString) {
        if (yesButtonText != null)
        {
            LocalizationModel.instance.SetFont(yesButtonText);
            yesButtonText.text = iString;
        }
	}
	
	public virtual void SetNoButtonText(string iString) {
        if (noButtonText != null)
        {
            LocalizationModel.instance.SetFont(noButtonText);
            noButtonText.text = iString;
        }
	}

	/// <summary>
	/// Requires smallCloseButton to be assigned, unlike the button text setters.
	/// </summary>
	public virtual void ShowSmallCloseButton(bool iShow) {
        smallCloseButton.gameObject.SetActive(iShow);
	}
	
	// This shows UI for non closable panels, call this function AFTER Setup function call when its not closable!
	public virtual void MakePanelNotClosable ()
	{
		// Hides the small close button and stops button presses and Escape from destroying the
		// panel; the delegates still fire.
		ShowSmallCloseButton(false);
		bigCloseButtonNeedToDestroyPanel = false;
		pressButtonDestroyPanel = false;
	}

    /// <summary>
    /// Call this after most stuff are set in the show function, as this needs to adjust according to the con text amount.
    /// </summary>
    /// <param name="iGO"></param>
    /// <param name="iOldBackgroundSizeInPixels"></param>
    /// <param name="iNewBackgroundSizeInPixels"></param>
    protected virtual void SetGOToNewLocation(GameObject iGO, Vector2 iOldBackgroundSizeInPixels, Vector2 iNewBackgroundSizeInPixels) {
        if (iGO != null) {
            Transform tf = iGO.transform;
	        // Scales the position by how much the background grew on each axis: an object at x =
	        // 100 on a background growing from 400 to 600 pixels moves to x = 150.
	        tf.localPosition = new Vector3 (tf.localPosition.x * iNewBackgroundSizeInPixels.x / iOldBackgroundSizeInPixels.x, 
	                                       tf.localPosition.y * iNewBackgroundSizeInPixels.y / iOldBackgroundSizeInPixels.y, 
	                                       defaultButtonZ);
        }
	}
	
	protected virtual void SetTextMaxWidth(SpriteText iText, Vector2 iNewBackgroundSize) {
		// Switches the limit to world units so the world-unit border can be subtracted; a
		// background 5 units wide gives a 4.5 limit.
		iText.maxWidthInPixels = false;
		iText.maxWidth = iNewBackgroundSize.x - PANEL_TEXT_BORDER_SIZE;
	}
	
	public virtual void SetTitle(string iString) {
        if (title == null)
        {
            Debug.LogError(name + "title is null! Go drag it in!");
        }
        else
        {
            LocalizationModel.instance.SetFont(title);
            // iString is a localization key, not display text.
            title.text = LocalizationModel.instance.GetLocalizedString(iString);
        }
	}
	
	public virtual void SetDescription(string iDescription, bool iNeedToAutoExpand = true) {
        if (description == null)
        {
            Debug.LogError(name + "description is null! Go drag it in!");
        }
        else
        {
            LocalizationModel.instance.SetFont(description);
            description.text = LocalizationModel.instance.GetLocalizedString(iDescription);
            if (iNeedToAutoExpand)
            {
            }
        }
	}
	
	/// <summary>
	/// With the no button hidden, the yes button moves to x = 0 and keeps its y and z. Both buttons
	/// must be assigned.
	/// </summary>
	public virtual void HideNoButton() {
        noButton.gameObject.SetActive(false);
        Vector3 newLocalPosition = yesButton.transform.localPosition;
        newLocalPosition.x = 0;
        yesButton.transform.localPosition = newLocalPosition;
	}
	
	public virtual void SetTitleAlignCenter() {
        // Centering uses both the anchor and x = 0; y and z are kept.
        title.anchor = TextAnchor.MiddleCenter;
        Vector3 newLocalPosition = title.transform.localPosition;
        newLocalPosition.x = 0;
        title.transform.localPosition = newLocalPosition;
	}

	public virtual void SetDescriptionAlignCenter() {
        description.anchor = TextAnchor.MiddleCenter;
        Vector3 newLocalPosition = description.transform.localPosition;
        newLocalPosition.x = 0;
        description.transform.localPosition = newLocalPosition;
	}
	#endregion

	#region Button handlers
	protected virtual void YesButtonHandler() {
        if (playClickSound)
        {
            AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
        }
        // Destruction is requested before the delegate runs, so the delegate should not expect the
        // panel to stay in the scene.
        if (pressButtonDestroyPanel)
        {
            HideAndDestroyPanel();
        }
        if (yesButtonDelegate != null)
        {
            yesButtonDelegate(this);
        }
	}
	
	protected virtual void NoButtonHandler() {
        if (playClickSound)
        {
            AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
        }
        if (pressButtonDestroyPanel)
        {
            HideAndDestroyPanel();
        }
        if (noButtonDelegate != null)
        {
            noButtonDelegate(this);
        }

	}
		
	protected virtual void SmallCloseButtonHandler() {
        if (playClickSound)
        {
            AudioController.instance.PlaySound(SoundEnum.soundButtonClick);
        }
        // The small close button destroys the panel whatever the flags are, then calls
        // closeButtonDelegate.
        HideAndDestroyPanel();
        if (closeButtonDelegate != null)
        {
            closeButtonDelegate(this);
        }
	}
	
	protected virtual void BigCloseButtonHandler() {
        // The big close button plays the sound and destroys the panel only while
        // bigCloseButtonNeedToDestroyPanel is true, but it calls the close delegate either way.
        if (playClickSound && (bigCloseButtonNeedToDestroyPanel))
        {
            AudioController.instance.PlaySound(SoundEnum.soundButtonClick);
        }
        if (bigCloseButtonNeedToDestroyPanel)
        {
            HideAndDestroyPanel();
        }
        if (closeButtonDelegate != null)
        {
            closeButtonDelegate(this);
        }
	}
	#endregion
	
	#region Helper functions
	/// <summary>
	/// Every button handler closes through this method, so one override changes how all of them
	/// close the panel.
	/// </summary>
	protected virtual void HideAndDestroyPanel() {
		Destroy();
	}
	
	#endregion
	
	#region Delegates functions
	/// <summary>
	/// Empty here; Start calls it once with the current language and again on each language change,
	/// so subclasses can override it to re-localize their texts.
	/// </summary>
	protected virtual void UpdateLanguage (Language language)
	{
		
	}

	#endregion
}
