/*
 * Scroller contract for selecting items, handling button presses and laying out data items.
 */
using UnityEngine;
using UnityEngine.UI;

public interface IScroller
{
    void SetSelected(ListScrollerController2 item, bool animate = true);
    void ButtonPressed(ListScrollerData2 item);
    void LayoutDataItems();
}
