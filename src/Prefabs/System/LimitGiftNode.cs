/*
 * Holds one reward slot's sprite, count label, card view and content root, found by path, for
 * LimitGiftContainer to fill and animate.
 */
using UnityEngine;

public class LimitGiftNode : MonoBehaviour {
	
	[HideInInspector]
	public UISprite content;
	[HideInInspector]
	public UILabel count;
    [HideInInspector]
    public CardSmall cardSmall;
	[HideInInspector]
	public GameObject contentAll;
	
	private void Awake()
	{
		contentAll = transform.Find ("Gift/Content").gameObject;
		content = transform.Find("Gift/Content/Content").GetComponent<UISprite>();
		count = transform.Find("Gift/Content/Count").GetComponent<UILabel>();
        cardSmall = transform.Find("Gift/Content/Card_Small").GetComponent<CardSmall>();
		// Count text is forced to white whatever the prefab sets.
		count.color=Color.white;
	}
}
