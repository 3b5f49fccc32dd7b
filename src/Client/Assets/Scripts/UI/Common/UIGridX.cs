using UnityEngine;

// The game's grid for portrait and tactics lists: an NGUI grid ordered by its onCustomSort.
public class UIGridX : UIGrid {
}
