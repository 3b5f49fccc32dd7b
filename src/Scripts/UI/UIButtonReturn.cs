/*
 * Sets a return button's tag and label from UIWindowManager.homeRedirect. PVE, PVP and League get
 * their own tags, Mine, Race, Fame and Drill get Untagged, and anything else gets BtnReturnHome
 * with a different text. The setup reruns on each re-enable after the first Start.
 */
using UnityEngine;

public class UIButtonReturn : MonoBehaviour {
	private bool mStarted = false;

	public static bool special = false;
	// Use this for initialization
	void Start () {
		string redirect = UIWindowManager.homeRedirect;
		
		UILabel label = GetComponentInChildren<UILabel>();
		
		switch (redirect) {
		case "PVE":
			tag = "BtnEnterPVE";
			label.text = GameConfig.Prop.GetText(10107);
			break;
		case "PVP":
			tag = "BtnEnterPVP";
			label.text = GameConfig.Prop.GetText(10107);
			break;
		case "League":
			tag = "BtnEnterLeague";
			label.text = GameConfig.Prop.GetText(10107);
			break;
		case "Mine":
		case "Race":
		case "Fame":
		case "Drill":
			tag = "Untagged";
			label.text = GameConfig.Prop.GetText(10107);
			break;
		default:
			tag = "BtnReturnHome";
			label.text = GameConfig.Prop.GetText(10101);
			break;
		}

		// special overrides the redirect for one Start only and is cleared after use.
		if (special) {
			tag = "Untagged";
			label.text = GameConfig.Prop.GetText(10107);
			special = false;
		}
		mStarted = true;
	}

	void OnEnable() {
		if (mStarted) {
			Start ();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
