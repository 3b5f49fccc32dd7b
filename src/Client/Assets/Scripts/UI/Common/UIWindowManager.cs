using UnityEngine;
using System.Collections.Generic;

// Every screen scene has one: it loads the other scenes, remembers the screen to come back to
// (homeRedirect) with what to do there (onLoaded), and masks the screen against taps while
// something is moving or loading.
public class UIWindowManager : MonoBehaviour {
	public enum State {
		None,
		Redirect,
	}

	// the screens whose sub screens (card sets, leader cards, recharge...) return to them instead of Home
	static readonly string[] redirectScenes = new string[] { "PVE", "PVP", "League", "Mine", "Race", "Fame", "Drill" };

	static string mHomeRedirect = string.Empty;
	static List<EventDelegate> mOnLoaded = new List<EventDelegate>();

	protected GameObject mMask;

	// the scene that "Home" leads back to, empty when Home is Home
	public static string homeRedirect {
		get {
			return mHomeRedirect;
		}
		set {
			mHomeRedirect = value != null ? value : string.Empty;
		}
	}

	// run by the screen returned to, once it is loaded
	public static List<EventDelegate> onLoaded {
		get {
			return mOnLoaded;
		}
	}

	public static State state {
		get {
			return string.IsNullOrEmpty(mHomeRedirect) ? State.None : State.Redirect;
		}
	}

	public static void LoadScene(string name, EventDelegate onLoadedDelegate = null) {
		string current = Application.loadedLevelName;
		string target = name;
		if (name == "Home") {
			if (!string.IsNullOrEmpty(mHomeRedirect)) {
				target = mHomeRedirect;
			}
		} else if (System.Array.IndexOf(redirectScenes, current) >= 0 && current != name) {
			mHomeRedirect = current;
		}
		if (onLoadedDelegate != null) {
			mOnLoaded.Add(onLoadedDelegate);
		}

		UIWindowManager mgr = FindObjectOfType<UIWindowManager>();
		if (mgr != null) {
			mgr.ShowMask();
			mgr.StartCoroutine(GApplication.LoadLevel(target));
		} else {
			Application.LoadLevel(target);
		}
	}

	public static void ClearRedirect() {
		mHomeRedirect = string.Empty;
		mOnLoaded.Clear();
	}

	// the tutorial hints shown on this screen go away with it
	public static void ClearBootcampStep() {
		List<BootcampStep> steps = BootcampStepMgr.Instance.Data;
		if (steps == null) {
			return;
		}
		foreach (BootcampStep step in steps) {
			if (step.Executed) {
				step.HideHint();
			}
		}
	}

	// the player is waiting for a PVP match on the Home screen
	public static bool IsInPVP() {
		return MainContainer.pvpMatching;
	}

	void Awake() {
		mMask = transform.Find("Mask").gameObject;
		mMask.SetActive(false);
	}

	public void ShowMask() {
		mMask.SetActive(true);
	}

	public void HideMask() {
		mMask.SetActive(false);
	}
}
