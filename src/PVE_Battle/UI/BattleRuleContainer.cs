/*
 * A rule-help popup that lists rules from the game config in one tab per rule type, with one
 * toggle per type. Reading Instance reuses a live popup or builds a new one from a prefab under
 * the top UI root. Awake collects the tab tables and the toggles in child order, so table and
 * toggle index i both stand for rule type i + 1. UpdateView then fills each table, reusing rows or
 * adding them, and trims leftovers. Hide only sets a flag, and Update later runs the closing
 * animation once.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class BattleRuleContainer : MonoBehaviour
{
	public AudioClip openSound;
	public AudioClip closeSound;
	
	/// <summary>
	/// Set by Hide and cleared when Instance is read again, so a close that Update has not yet
	/// handled can be cancelled.
	/// </summary>
	protected bool invalid;
	/// <summary>
	/// Set once the closing animation has started; Instance then treats this popup as gone and
	/// creates a new one.
	/// </summary>
	protected bool destroyed;
	
	List<UITable> tableList;
	List<UIToggle> toggleList;
	UIGrid toggleGrid;
	
	GameObject prefabItem;
	
	public static BattleRuleContainer Instance {
		get {
			var ret = FindObjectOfType<BattleRuleContainer>();
			// A popup that is still playing its close animation is not reused.
			if(ret == null || ret.destroyed)
			{
				ret = Create();
			}
			else
			{
				ret.invalid = false;
			}
			return ret;
		}
	}
	
	static BattleRuleContainer Create ()
	{
		var prefab = Resources.Load<GameObject>("Prefabs/UI/Battle/Battle_Rule_Container");
		var uiRoot = NGUIHelper.GetTopRoot();
		var go = NGUITools.AddChild(uiRoot.gameObject, prefab);
		return go.GetComponent<BattleRuleContainer>();
	}
	
	public void Hide ()
	{
		invalid = true;
	}
	
	void Awake ()
	{
		prefabItem = Resources.Load<GameObject>("Prefabs/UI/Battle/Battle_Rule_Item");
		tableList = new List<UITable>();
		var tabs = transform.Find("MainContainer/LagPosition/Tabs");
		// The order of the tab children sets the order of tableList, which UpdateView indexes by
		// rule type minus one.
		foreach(Transform tr in tabs)
		{
			tableList.Add(tr.Find("SubPanel/Table").GetComponent<UITable>());
		}
		toggleList = new List<UIToggle>();
		var toggles = transform.Find("MainContainer/LagPosition/Toggles");
		foreach(Transform tr in toggles)
		{
			toggleList.Add(tr.GetComponent<UIToggle>());
		}
		toggleGrid = toggles.GetComponent<UIGrid>();
	}
	
	void Start ()
	{
		NGUITools.PlaySound(openSound);
		var tabs = transform.Find("MainContainer/LagPosition/Tabs");
		// Each tab starts hidden; only the count of tables is used, so this assumes the tabs and
		// tables line up one to one.
		for(int i = 0; i < tableList.Count; i++)
		{
			var child = tabs.GetChild(i);
			child.gameObject.SetActive(false);
		}
	}
	
	void Update ()
	{
		if(invalid && !destroyed)
		{
			PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
			NGUITools.PlaySound(closeSound);
			destroyed = true;
		}
	}
		
	public void UpdateView (int[] types)
	{
		var rules = GameConfig.Prop.propRule;
		var tableChildCount = new List<int>();
		var addCount = new List<int>();
		foreach(var table in tableList)
		{
			tableChildCount.Add(table.transform.childCount);
			addCount.Add(0);
		}
		var typeList = new List<int>(types);
		bool flag = true;
		// Only toggles whose type (index + 1) is in types stay visible, and the first visible one
		// is the one that starts selected.
		for(int i = 0; i < toggleList.Count; i++)
		{
			bool active = typeList.Contains(i + 1);
			toggleList[i].gameObject.SetActive(active);
			if(active && flag)
			{
				toggleList[i].startsActive = true;
				flag = false;
			}
		}
		toggleGrid.repositionNow = true;
		
		foreach(DictionaryEntry kv in rules)
		{
			var rule = kv.Value as GameConfig.RuleData;
			// Rule types are 1-based, and each must have a table at Type - 1.
			int typeIndex = rule.Type - 1;
			var table = tableList[typeIndex];
			// childIndex counts every rule of this type seen so far, whether or not the type is
			// shown, so the row for the n-th rule is always at position n.
			int childIndex = addCount[typeIndex];
			if(typeList.Contains(rule.Type))
			{
				var childList = table.GetChildList();
				// An existing row is reused when there is one at this position; otherwise a new
				// row is created from the item prefab.
				if(childIndex < childList.Count)
				{
					var child = childList[childIndex];
					var item = child.GetComponent<BattleRuleItem>();
					item.UpdateView(rule);
				}
				else
				{
					var obj = NGUITools.AddChild(table.gameObject, prefabItem);
					var item = obj.GetComponent<BattleRuleItem>();
					item.UpdateView(rule);
					table.repositionNow = true;
				}
			}
			addCount[typeIndex] = childIndex + 1;
		}
		// Rows beyond the rule count for each type are destroyed from the end. For example, a
		// table that had 5 rows and now has 3 rules of its type loses rows 4 and 3.
		for(int i = 0; i < tableList.Count; i++)
		{
			var table = tableList[i];
			var index = addCount[i];
			var lastCount = tableChildCount[i];
			var childList = table.GetChildList();
			for(int j = lastCount; j > index; j--)
			{
				var child = childList[j - 1];
				NGUITools.Destroy(child.gameObject);
			}
		}
		// With only one type there is nothing to switch between, so that type's toggle is made
		// fully transparent.
		if(typeList.Count == 1)
		{
			NGUIHelper.SetAlpha(toggleList[types[0] - 1].gameObject, 0);
		}
	}
}
