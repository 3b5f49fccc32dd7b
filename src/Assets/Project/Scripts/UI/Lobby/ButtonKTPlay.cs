/*
 * Hides its object on Start; onNewMessage toggles the child "New" sprite, and OnClick does
 * nothing.
 */
using UnityEngine;

public class ButtonKTPlay : MonoBehaviour {
    void Start()
    {
        gameObject.SetActive(false);
    }

    public void onNewMessage(bool show = true)
    {
		UISprite newText = transform.Find("New").GetComponent<UISprite>();
		newText.enabled = show;
	}

    void OnClick()
    {
    }
}
