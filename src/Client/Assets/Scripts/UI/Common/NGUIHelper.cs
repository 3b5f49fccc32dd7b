using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

// The game's helpers around NGUI: the UI root that boxes are added to, alpha, gray textures,
// switching clicks off, tags, and moving between screen and UI positions.
public static class NGUIHelper {
	// the UI root that message boxes and panels are added to (the last one made, so the one on top)
	public static UIRoot GetTopRoot() {
		UIRoot[] roots = GameObject.FindObjectsOfType<UIRoot>();
		UIRoot top = null;
		foreach (UIRoot root in roots) {
			if (root != null && root.gameObject.activeInHierarchy) {
				top = root;
			}
		}
		if (top == null) {
			// a scene without a UI root of its own gets one, as every NGUI scene has
			GameObject go = new GameObject("UI Root");
			top = go.AddComponent<UIRoot>();
			// with its camera (the battle places its damage numbers through it)
			GameObject camera = new GameObject("Camera");
			camera.transform.parent = go.transform;
			camera.AddComponent<Camera>();
		}
		return top;
	}

	public static void SetAlpha(GameObject go, float alpha) {
		UIWidget widget = go.GetComponent<UIWidget>();
		if (widget != null) {
			widget.alpha = alpha;
		}
		UIPanel panel = go.GetComponent<UIPanel>();
		if (panel != null) {
			panel.alpha = alpha;
		}
		foreach (UIWidget child in go.GetComponentsInChildren<UIWidget>()) {
			if (child != widget) {
				child.alpha = alpha;
			}
		}
	}

	public static float GetAlpha(GameObject go) {
		UIWidget widget = go.GetComponent<UIWidget>();
		if (widget != null) {
			return widget.alpha;
		}
		UIPanel panel = go.GetComponent<UIPanel>();
		if (panel != null) {
			return panel.alpha;
		}
		UIWidget child = go.GetComponentInChildren<UIWidget>();
		if (child != null) {
			return child.alpha;
		}
		return 1f;
	}

	// a button that can not be clicked (isEnabled off, or its collider off when it has no UIButton)
	public static void EnableButtonClick(GameObject go, bool enable) {
		UIButton button = go.GetComponent<UIButton>();
		if (button != null) {
			button.isEnabled = enable;
		} else {
			EnableCollider(go, enable);
		}
	}

	public static void EnableCollider(GameObject go, bool enable) {
		Collider collider = go.GetComponent<Collider>();
		if (collider != null) {
			collider.enabled = enable;
		}
		Collider2D collider2D = go.GetComponent<Collider2D>();
		if (collider2D != null) {
			collider2D.enabled = enable;
		}
	}

	// saturation 1 keeps the texture's colours, 0 shows it gray
	public static void GrayUITexture(UITexture texture, float saturation) {
		if (texture == null) {
			return;
		}
		float v = 0.5f + 0.5f * Mathf.Clamp01(saturation);
		Color c = texture.color;
		texture.color = new Color(v, v, v, c.a);
	}

	public static global::EventDelegate EventDelegate(global::EventDelegate.Callback callback, object target = null, bool oneShot = false) {
		global::EventDelegate ed = new global::EventDelegate(callback);
		ed.oneShot = oneShot;
		return ed;
	}

	// a delegate that calls the static method type.methodName(arg) (it outlives the scene that made it)
	public static global::EventDelegate FuncClosure(Type type, string methodName, int arg) {
		MethodInfo method = type.GetMethod(methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
		return new global::EventDelegate(delegate() {
			method.Invoke(null, new object[] { arg });
		});
	}

	public static int GetChildIndex(Transform parent, Transform child) {
		for (int i = 0; i < parent.childCount; ++i) {
			if (parent.GetChild(i) == child) {
				return i;
			}
		}
		return -1;
	}

	// the objects with the tag; the cache keeps those found before, so that they are found again
	// when they have been switched off since
	public static GameObject[] GetGameObjectsByTag(string tag, List<GameObject> cache) {
		List<GameObject> result = new List<GameObject>(GameObject.FindGameObjectsWithTag(tag));
		if (cache != null) {
			foreach (GameObject go in cache) {
				if (go != null && go.tag == tag && !result.Contains(go)) {
					result.Add(go);
				}
			}
			foreach (GameObject go in result) {
				if (!cache.Contains(go)) {
					cache.Add(go);
				}
			}
		}
		return result.ToArray();
	}

	public static List<GameObject> GetGameObjectsByTag(string tag) {
		return new List<GameObject>(GetGameObjectsByTag(tag, null));
	}

	static Camera UICamera3D {
		get {
			return Camera.main;
		}
	}

	public static Vector2 NGUIPosToScreenPos(Vector3 worldPos) {
		Camera cam = UICamera3D;
		if (cam == null) {
			return new Vector2(worldPos.x, worldPos.y);
		}
		Vector3 p = cam.WorldToScreenPoint(worldPos);
		return new Vector2(p.x, p.y);
	}

	public static Vector3 ScreenPosToNGUIPos(Vector2 screenPos) {
		Camera cam = UICamera3D;
		if (cam == null) {
			return new Vector3(screenPos.x, screenPos.y, 0f);
		}
		Vector3 p = cam.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
		p.z = 0f;
		return p;
	}

	public static Vector3 GetWorldCenter(UIWidget widget) {
		return widget.transform.position;
	}

	public static Vector3 GetWorldCenter(GameObject go) {
		return go.transform.position;
	}

	public static Vector2 GetScreenSpaceCenter(UIWidget widget) {
		return NGUIPosToScreenPos(GetWorldCenter(widget));
	}

	// offset of the widget's centre from its pivot, in local units
	public static Vector2 GetPivotOffsetFromCenter(GameObject go) {
		UIWidget widget = go.GetComponent<UIWidget>();
		if (widget == null) {
			return Vector2.zero;
		}
		float x = 0f;
		float y = 0f;
		switch (widget.pivot) {
		case UIWidget.Pivot.TopLeft: x = 0.5f; y = -0.5f; break;
		case UIWidget.Pivot.Top: y = -0.5f; break;
		case UIWidget.Pivot.TopRight: x = -0.5f; y = -0.5f; break;
		case UIWidget.Pivot.Left: x = 0.5f; break;
		case UIWidget.Pivot.Right: x = -0.5f; break;
		case UIWidget.Pivot.BottomLeft: x = 0.5f; y = 0.5f; break;
		case UIWidget.Pivot.Bottom: y = 0.5f; break;
		case UIWidget.Pivot.BottomRight: x = -0.5f; y = 0.5f; break;
		}
		return new Vector2(x * widget.width, y * widget.height);
	}

	// the widget's rectangle on the screen: (left, bottom, right, top)
	public static Vector4 GetWidgetRect(GameObject go) {
		Vector2 center = NGUIPosToScreenPos(go.transform.position);
		UIWidget widget = go.GetComponent<UIWidget>();
		if (widget == null) {
			return new Vector4(center.x, center.y, center.x, center.y);
		}
		Vector2 offset = GetPivotOffsetFromCenter(go);
		float halfW = widget.width * 0.5f;
		float halfH = widget.height * 0.5f;
		Vector2 min = NGUIPosToScreenPos(go.transform.TransformPoint(new Vector3(offset.x - halfW, offset.y - halfH, 0f)));
		Vector2 max = NGUIPosToScreenPos(go.transform.TransformPoint(new Vector3(offset.x + halfW, offset.y + halfH, 0f)));
		return new Vector4(min.x, min.y, max.x, max.y);
	}

	public static bool PosOnWidget(GameObject go, Vector2 screenPos) {
		Vector4 rect = GetWidgetRect(go);
		return screenPos.x >= rect.x && screenPos.x <= rect.z && screenPos.y >= rect.y && screenPos.y <= rect.w;
	}

	// puts the object at the UI position over a point of the 3D world that the camera sees
	public static void SetTransformPos(GameObject go, Camera camera, Vector3 worldPos) {
		Vector3 screen = camera != null ? camera.WorldToScreenPoint(worldPos) : worldPos;
		go.transform.position = ScreenPosToNGUIPos(new Vector2(screen.x, screen.y));
	}

	public static void SetTransformPos(GameObject go, Vector2 screenPos) {
		go.transform.position = ScreenPosToNGUIPos(screenPos);
	}

	// the widgets under the object are laid out again
	public static void SetDirty(GameObject go) {
		foreach (UIPanel panel in go.GetComponentsInChildren<UIPanel>()) {
			panel.SetDirty();
		}
		NGUITools.MarkParentAsChanged(go);
	}

	public static void SetDepth(GameObject go, int depth) {
		UIWidget widget = go.GetComponent<UIWidget>();
		if (widget != null) {
			widget.depth = depth;
		}
		UIPanel panel = go.GetComponent<UIPanel>();
		if (panel != null) {
			panel.depth = depth;
		}
	}
}
