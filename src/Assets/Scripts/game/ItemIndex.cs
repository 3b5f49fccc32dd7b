/*
 * Attaches a single public integer index to a Unity game object.
 */
using UnityEngine;

public class ItemIndex : MonoBehaviour {
    public int index;
}
