/*
 * Keeps a group of NGUI toggles under a UIGrid in sync, and treats the last grid child as a
 * select-all box for the children before it. Awake collects the children, records each toggle's
 * state in checksArr and routes every click to OneCheckClick. OneCheckClick updates the array,
 * mirrors the select-all box and raises onChange. Assigning Enablesarr disables items through
 * UpdateAllChecksEnable, which clears a disabled item's check and turns the select-all box off
 * once every other item is disabled. checksArr and enablesArr are indexed by grid order.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyCheckBoxMgr : MonoBehaviour
{
	/// <summary>
	/// Listeners run once at initialization and after every click, after the arrays have been
	/// updated, so they can read ChecksArr.
	/// </summary>
	public List<EventDelegate> onChange = new List<EventDelegate>();

	private UIGrid mCheckGrid;

	private bool[] checksArr;

	private bool[] enablesArr;

	private List<Transform> checksTransList;

	public bool[] ChecksArr
	{
		get
		{
			return this.checksArr;
		}
	}

	/// <summary>
	/// The assigned array is used as is and indexed per grid child, so it needs one entry per
	/// child; its last entry is overwritten from the disabled count.
	/// </summary>
	public bool[] Enablesarr
	{
		set
		{
			this.enablesArr = value;
			this.UpdateAllChecksEnable();
		}
	}

	private void Awake()
	{
		this.mCheckGrid = base.transform.GetComponent<UIGrid>();
		this.InitChecksArr();
		foreach (Transform current in this.checksTransList)
		{
			UIEventListener.Get(current.gameObject).onClick = new UIEventListener.VoidDelegate(this.OneCheckClick);
		}
	}

	private void InitChecksArr()
	{
		this.checksTransList = this.mCheckGrid.GetChildList();
		this.checksArr = new bool[this.checksTransList.Count];
		this.enablesArr = new bool[this.checksTransList.Count];
		for (int i = 0; i < this.checksTransList.Count; i++)
		{
			this.checksArr[i] = this.checksTransList[i].GetComponent<UIToggle>().value;
			this.enablesArr[i] = true;
		}
		if (EventDelegate.IsValid(this.onChange))
		{
			EventDelegate.Execute(this.onChange);
		}
	}

	private void UpdateAllChecksEnable()
	{
		int num = 0;
		// The select-all box at the last index is skipped here and handled below from the count of
		// disabled items.
		for (int i = 0; i < this.checksTransList.Count - 1; i++)
		{
			if (!this.enablesArr[i])
			{
				num++;
				UIToggle component = this.checksTransList[i].GetComponent<UIToggle>();
				if (component.value)
				{
					component.value = false;
					this.checksArr[i] = false;
				}
			}
			UIButton component2 = this.checksTransList[i].GetComponent<UIButton>();
			if (component2.isEnabled != this.enablesArr[i])
			{
				component2.isEnabled = this.enablesArr[i];
			}
		}
		UIButton component3 = this.checksTransList[this.checksTransList.Count - 1].GetComponent<UIButton>();
		// Example with four children: if items 0 and 2 are disabled, num is 2, which is below 3,
		// so the select-all box stays enabled; disabling all three makes num 3, which turns it off
		// and unchecks it.
		if (num < this.checksTransList.Count - 1)
		{
			if (!component3.isEnabled)
			{
				component3.isEnabled = true;
				this.enablesArr[this.checksTransList.Count - 1] = true;
			}
		}
		else if (component3.isEnabled)
		{
			component3.isEnabled = false;
			this.enablesArr[this.checksTransList.Count - 1] = false;
			UIToggle component4 = this.checksTransList[this.checksTransList.Count - 1].GetComponent<UIToggle>();
			if (component4.value)
			{
				component4.value = false;
				this.checksArr[this.checksTransList.Count - 1] = false;
			}
		}
	}

	private void ActiveAllChecks(bool isActive)
	{
		// Disabled items keep their state, so select-all only affects the enabled ones.
		for (int i = 0; i < this.checksTransList.Count - 1; i++)
		{
			if (this.checksTransList[i].GetComponent<UIButton>().isEnabled)
			{
				this.checksTransList[i].GetComponent<UIToggle>().value = isActive;
				this.checksArr[i] = isActive;
			}
		}
	}

	private void ActiveOneCheck(int index, bool isActive)
	{
		if (this.checksTransList[index].GetComponent<UIButton>().isEnabled && this.checksArr[index] != isActive)
		{
			this.checksTransList[index].GetComponent<UIToggle>().value = isActive;
			this.checksArr[index] = isActive;
		}
	}

	/// <summary>
	/// Returns true when every enabled item other than the select-all box has the given state;
	/// disabled items are ignored, so with all of them disabled the result is true.
	/// </summary>
	private bool GetAllThisState(bool isActive)
	{
		bool result = true;
		for (int i = 0; i < this.checksTransList.Count - 1; i++)
		{
			if (this.checksTransList[i].GetComponent<UIButton>().isEnabled && this.checksArr[i] != isActive)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	private void OneCheckClick(GameObject go)
	{
		// The grid position is used as the array index, matching the order GetChildList gave in
		// Awake.
		int index = this.mCheckGrid.GetIndex(go.transform);
		if (index < this.checksTransList.Count - 1)
		{
			if (this.checksArr[index])
			{
				this.checksArr[index] = false;
				// Unchecking any item means not all items are checked, so the select-all box is
				// cleared too.
				this.ActiveOneCheck(this.checksTransList.Count - 1, false);
			}
			else
			{
				this.checksArr[index] = true;
				// Example: with items 0 and 1 checked, checking item 2 makes all three true, so
				// the select-all box at index 3 is checked.
				if (this.GetAllThisState(true))
				{
					this.ActiveOneCheck(this.checksTransList.Count - 1, true);
				}
			}
		}
		else if (this.checksArr[index])
		{
			this.checksArr[index] = false;
			this.ActiveAllChecks(false);
		}
		else
		{
			this.checksArr[index] = true;
			this.ActiveAllChecks(true);
		}
		if (EventDelegate.IsValid(this.onChange))
		{
			EventDelegate.Execute(this.onChange);
		}
	}
}
