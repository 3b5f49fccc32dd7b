/*
 * Shows a pointing-finger hint over an NGUI widget by adding a prefab under the top UI root and
 * moving its MainContainer child onto the widget's screen center. Create(widget) records each hint
 * in a static map keyed by instance ID, GetItemById looks it up, and OnDestroy removes the entry.
 * Instance and Clear search the scene instead, so a hint made through Instance is never in the
 * map.
 */
using UnityEngine;
using System.Collections.Generic;

public class FingerPoint : MonoBehaviour {
	protected static Dictionary<int, FingerPoint> list = new Dictionary<int, FingerPoint>();

	public static FingerPoint Instance {
		get {
			FingerPoint figure = FindObjectOfType<FingerPoint>();
			if(null == figure) {
				figure = Create();
			}
			return figure;
		}
	}

	static FingerPoint Create() {
		UIRoot ui = NGUIHelper.GetTopRoot();
		GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Finger_Point");
		GameObject go = NGUITools.AddChild(ui.gameObject, prefab);
		return go.GetComponent<FingerPoint>();
	}

	public static void Clear() {
		FingerPoint[] figures = FindObjectsOfType<FingerPoint>();
		foreach (FingerPoint figure in figures) {
			figure.Hide();
		}
	}

	public void Hide() {
		NGUITools.Destroy(gameObject);
	}

	/// <summary>
	/// Sets mParent before AdjustPos, which reads it; the returned ID is the handle for
	/// GetItemById.
	/// </summary>
	public static int Create(UIWidget widget) {
		FingerPoint figure = Create();
		figure.mParent = widget;
		figure.AdjustPos();
		int instanceID = figure.GetInstanceID();
		list.Add(instanceID, figure);
		return instanceID;
	}

	protected UIWidget mTarget;
	protected UIWidget mParent;

	private Transform transMain;

	void OnDestroy() {
		int instanceID = GetInstanceID();
		list.Remove(instanceID);
	}

	public static FingerPoint GetItemById(int id) {
		FingerPoint data = null;
		list.TryGetValue(id, out data);
		return data;
	}

	public Transform TransMain {
		get {
			return transMain;
		}
	}

	void Awake() {
		transMain = transform.Find("MainContainer");
	}
	
	/// <summary>
	/// Converts the widget's screen center into UI-root units measured from the screen center. For
	/// example, a 1280x720 screen with adjustment 1 and a widget centered at (640,360) gives (0,0).
	/// </summary>
	public virtual void AdjustPos() {
		UIRoot ui = NGUITools.GetRoot(gameObject).GetComponent<UIRoot>();
		Vector2 screenPos = NGUIHelper.GetScreenSpaceCenter(mParent);
		screenPos.x *= ui.pixelSizeAdjustment;
		screenPos.y *= ui.pixelSizeAdjustment;
		float width = Screen.width * ui.pixelSizeAdjustment;
		float height = Screen.height * ui.pixelSizeAdjustment;
		Vector3 pos = transMain.transform.localPosition;
		pos.x = screenPos.x - width * 0.5f;
		pos.y = screenPos.y - height * 0.5f;
		transMain.transform.localPosition = pos;
	}
}
