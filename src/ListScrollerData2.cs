// The data behind an item of a scrolling list, as IScroller hands it on.
public class ListScrollerData2 {
}
