/*
 * A NotifyBox variant, built from its own prefab, that lists league rooms found by a search.
 * Instance mirrors NotifyBox.Instance for this type, resetting the close and confirm flags on
 * reuse.
 */
using System;
using UnityEngine;

public class SearchResultBox : NotifyBox
{
	private UIShortcutContainerSearchResult mShortcutContainer;

	public static SearchResultBox Instance
	{
		get
		{
			SearchResultBox searchResultBox = UnityEngine.Object.FindObjectOfType<SearchResultBox>();
			if (searchResultBox == null || searchResultBox.destroyed)
			{
				searchResultBox = SearchResultBox.Create();
			}
			else
			{
				searchResultBox.invalid = false;
				searchResultBox.confirm = false;
			}
			return searchResultBox;
		}
	}

	private static SearchResultBox Create()
	{
		UIRoot topRoot = NGUIHelper.GetTopRoot();
		GameObject original = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Search_Result_Box");
		GameObject obj = NGUITools.AddChild(topRoot.gameObject, original);
		obj.transform.localScale = Vector3.one;
		return obj.GetComponent<SearchResultBox>();
	}

	/// <summary>
	/// Replaces NotifyBox.Awake without calling it, so only the shortcut container is looked up;
	/// the base labels and popup hook stay unset.
	/// </summary>
	protected override void Awake()
	{
		this.mShortcutContainer = base.GetComponent<UIShortcutContainerSearchResult>();
	}

	/// <summary>
	/// Each call appends one room entry to the grid and registers it with the container; earlier
	/// entries are not removed.
	/// </summary>
	public void UpdateView(LeagueRoom room)
	{
		GameObject original = Resources.Load<GameObject>("Prefabs/UI/League/League_Room");
		GameObject newItem = NGUITools.AddChild(this.mShortcutContainer.Grid.gameObject, original);
		UIShortcutLeagueRoom shortcut = newItem.GetComponent<UIShortcutLeagueRoom>();
		shortcut.Init(room.id);
		this.mShortcutContainer.AddShortcut(shortcut);
	}
}
