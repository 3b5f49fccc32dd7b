using UnityEngine;

// The game's scroll view: an NGUI scroll view that its UICenterOnChildX and UIDragScrollViewX children look for.
public class UIScrollViewX : UIScrollView {
}
