using UnityEngine;

// An item of a scrolling list, as IScroller selects it.
public class ListScrollerController2 : Script {
}
