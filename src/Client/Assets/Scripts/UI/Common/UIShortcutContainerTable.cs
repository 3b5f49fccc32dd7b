using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// A shortcut container whose shortcuts are laid out by a UIShortcutTable (rows of varying height)
// instead of a grid: lists of friends, mails, chat messages and ranks.
public class UIShortcutContainerTable : UIShortcutContainer {
	public const int ITEM_HEIGHT = 110;

	// seconds a row takes to move to its new place
	public const float AnimationMove = 0.2f;

	// the height of the rows laid out so far
	protected int mHeight = 0;

	Transform mSelfRow;

	// the player's own row, shown beside the table (the rank lists)
	protected Transform mSelfButton {
		get {
			if (mSelfRow == null && transform.parent != null) {
				mSelfRow = transform.parent.Find("Rank_Self_New");
			}
			return mSelfRow;
		}
	}

	public int Height {
		get {
			return mHeight;
		}
		set {
			mHeight = value;
		}
	}

	protected override void Awake() {
		if (mTable == null) {
			mTable = GetComponentInChildren<UIShortcutTable>();
		}
		Init();
	}

	protected override Transform ShortcutRoot {
		get {
			if (mTable != null) {
				return mTable.transform;
			}
			return transform;
		}
	}

	protected override void Reposition() {
		if (mTable != null) {
			mTable.repositionNow = true;
		}
	}

	// takes a row made from a prefab into the table
	public void AddShortcut(GameObject node) {
		if (node == null) {
			return;
		}
		Transform root = ShortcutRoot;
		if (node.transform.parent != root) {
			node.transform.parent = root;
			node.transform.localScale = Vector3.one;
			NGUITools.MarkParentAsChanged(node);
		}
		AddShortcut(node.GetComponent<UIShortcut>());
		Reposition();
	}

	// adds count rows from the prefab, marked with their place (1, 2, ...)
	public void AddNodes(int count, GameObject prefab) {
		for (int i = 0; i < count; ++i) {
			GameObject go = NGUITools.AddChild(ShortcutRoot.gameObject, prefab);
			UIShortcutRankListInfo shortcut = NGUITools.AddMissingComponent<UIShortcutRankListInfo>(go);
			mShortcutList.Add(shortcut);
			shortcut.BindContainer(this);
			shortcut.Mark = mShortcutList.Count;
		}
	}

	// keeps the first count rows and destroys the others
	public void RemoveNodes(int count) {
		for (int i = mShortcutList.Count - 1; i >= count; --i) {
			UIShortcut shortcut = mShortcutList[i];
			mShortcutList.RemoveAt(i);
			if (shortcut != null) {
				shortcut.transform.parent = null;
				NGUITools.Destroy(shortcut.gameObject);
			}
		}
		Reposition();
	}

	public UIShortcutRankListInfo GetShortcutByMark(int mark) {
		foreach (UIShortcut shortcut in mShortcutList) {
			UIShortcutRankListInfo info = shortcut as UIShortcutRankListInfo;
			if (info != null && info.Mark == mark) {
				return info;
			}
		}
		return null;
	}

	// moves the player's own row up by the height its SetUIType was given
	public IEnumerator HandleUIMove() {
		if (mSelfButton == null) {
			yield break;
		}
		SetUIType setUIType = mSelfButton.GetComponent<SetUIType>();
		if (setUIType == null) {
			yield break;
		}
		Vector3 pos = mSelfButton.localPosition;
		pos.y += setUIType.playerChangeHeight;
		TweenPosition.Begin(mSelfButton.gameObject, AnimationMove, pos);
		yield return new WaitForSeconds(AnimationMove);
	}
}
