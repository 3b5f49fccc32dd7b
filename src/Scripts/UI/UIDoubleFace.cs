/*
 * Shows one of two faces from the object's Y rotation. Each frame it decides which face is
 * visible, sets that face to full alpha and the other to zero, and fires onFaceChanged only when
 * the visible face switches.
 */
using UnityEngine;

public class UIDoubleFace : MonoBehaviour {

	public delegate void OnFaceChanged();
	public OnFaceChanged onFaceChanged;

	public GameObject frontFace;
	public GameObject backFace;
	public bool initialFaceFront = true;

	bool mIsFrontFace = true;

	public bool IsFrontFace {
		get {
			return mIsFrontFace;
		}
	}

	// Update is called once per frame
	void Update () {
		float y = transform.rotation.eulerAngles.y;

		bool isFrontFace = false;
		// Between 90 and 270 degrees, exclusive, the object faces away; initialFaceFront set to
		// false inverts this mapping.
		if (GMath.NormalizedDegree(y) > 90.0f && GMath.NormalizedDegree(y) < 270.0f) {
			if (initialFaceFront) {
				isFrontFace = false;
			} else {
				isFrontFace = true;
			}
		} else {
			if (initialFaceFront) {
				isFrontFace = true;
			} else {
				isFrontFace = false;
			}
		}

		if (isFrontFace && !mIsFrontFace) {
			SetAsFrontFace(true);
			if (onFaceChanged != null) {
				onFaceChanged();
			}
		}
		if (!isFrontFace && mIsFrontFace) {
			SetAsFrontFace(false);
			if (onFaceChanged != null) {
				onFaceChanged();
			}
		}

	}

	public void SetAsFrontFace(bool isFrontFace) {
		if (isFrontFace) {
			NGUIHelper.SetAlpha(frontFace, 1.0f);
			NGUIHelper.SetAlpha(backFace, 0.0f);
			mIsFrontFace = true;
		} else {
			NGUIHelper.SetAlpha(frontFace, 0.0f);
			NGUIHelper.SetAlpha(backFace, 1.0f);
			mIsFrontFace = false;
		}
	}
}
