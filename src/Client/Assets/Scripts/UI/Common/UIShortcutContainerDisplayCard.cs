using UnityEngine;

// The container of the one-by-one card display list: its grid holds the full size cards.
public class UIShortcutContainerDisplayCard : UIShortcutContainer {
}
