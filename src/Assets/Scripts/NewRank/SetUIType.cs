using UnityEngine;

// Marks the player's own rank row: how far it moves up when the player's rank changed.
public class SetUIType : MonoBehaviour
{
    public int playerChangeHeight = 0;
}
