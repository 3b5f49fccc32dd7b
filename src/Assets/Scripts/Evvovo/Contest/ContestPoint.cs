/*
 * Shows or hides one contest point sprite. Its child smoke sprite starts hidden, is hidden again
 * by UpdateView, and shows only through SetSmokeVisible.
 */
using UnityEngine;

public class ContestPoint : MonoBehaviour
{
    private UISprite sprite;
    private UISprite spriteSmoke;

    public bool IsEmpty
    {
        get { return !sprite.enabled; }
    }

    private void Awake()
    {
        sprite = GetComponent<UISprite>();
        spriteSmoke = transform.Find("Smoke").GetComponent<UISprite>();

        sprite.enabled = false;
        spriteSmoke.enabled = false;
    }

    public void UpdateView(bool isEmpty)
    {
        sprite.enabled = !isEmpty;
        spriteSmoke.enabled = false;
    }

    public void SetSmokeVisible(bool visible)
    {
        spriteSmoke.enabled = visible;
    }
}
