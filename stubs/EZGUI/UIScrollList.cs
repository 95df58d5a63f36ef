// Stand-in for EZ GUI's scroll list and its item container. Nothing is drawn and nothing scrolls by
// touch: a list keeps its items (placed under it, in the order added), the viewable area and whether
// touch scrolling is on; ScrollToItem puts the scroll position (0 at the first item, 1 at the last)
// on the item at once. A container keeps the controls and texts ScanChildren found below it.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour
{
    public bool touchScroll = true;
    public Vector2 viewableArea;

    List<GameObject> items = new List<GameObject>();
    float scrollPosition;

    public void AddItem(GameObject itemGO)
    {
        itemGO.transform.SetParent(transform, false);
        items.Add(itemGO);
    }

    public void ScrollToItem(UIListItemContainer item, float scrollTime)
    {
        int index = item == null ? -1 : items.IndexOf(item.gameObject);
        if (index < 0) return;
        scrollPosition = items.Count > 1 ? (float)index / (items.Count - 1) : 0f;
    }
}

public class UIListItemContainer : MonoBehaviour
{
    List<MonoBehaviour> controls = new List<MonoBehaviour>();

    public void ScanChildren()
    {
        controls.Clear();
        controls.AddRange(GetComponentsInChildren<AutoSpriteControlBase>(true));
        controls.AddRange(GetComponentsInChildren<SpriteText>(true));
    }
}
