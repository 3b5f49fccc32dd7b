/*
 * Lays a curved arrow between two world points as a chain of prefab pieces: line pieces along a
 * curve sampled by GMath, with an arrowhead piece at the far end. Awake, or the Preview context
 * menu, caches the offset endpoints and loads both prefabs from Resources. Show rebuilds every
 * piece at once. Play runs a coroutine that adds one piece per interval and then fires
 * onShowPathAnimFinished. Both clear every child of this transform first, and the endpoints are
 * read only in Awake and preview, so moving start or end later changes nothing until one of those
 * runs again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArrowPath : MonoBehaviour
{
	public static string linePrefabPath = "Prefabs/Battle/ArrowLine";

	public static string arrowPrefabPath = "Prefabs/Battle/Arrow";

	public Transform start;

	public Transform end;

	/// <summary>
	/// Passed as the start and end tangent arguments of the GMath curve calls, so their direction
	/// and length set how the path bends.
	/// </summary>
	public Vector3 startTangent = new Vector3(300f, 0f, 0f);

	public Vector3 endTangent = new Vector3(0f, 0f, -300f);

	/// <summary>
	/// Added to both endpoint positions, so by default the whole path is lifted 10 units along Y.
	/// </summary>
	public Vector3 offsetPos = new Vector3(0f, 10f, 0f);

	/// <summary>
	/// Count of pieces, last one being the arrowhead, so numSegments - 1 line pieces; raised to at
	/// least 2 before building.
	/// </summary>
	public int numSegments = 10;

	/// <summary>
	/// Run when the Play coroutine ends; Play clears the list, so only the callback from the latest
	/// Play call is kept.
	/// </summary>
	[HideInInspector]
	public List<EventDelegate> onShowPathAnimFinished = new List<EventDelegate>();

	private GameObject linePrefab;

	private GameObject arrowPrefab;

	/// <summary>
	/// Cached world endpoints; they stay at zero when start or end is unassigned.
	/// </summary>
	private Vector3 mStartPos = Vector3.zero;

	private Vector3 mEndPos = Vector3.zero;

	private void Awake()
	{
		if (start != null)
		{
			mStartPos = start.position + offsetPos;
		}
		if (end != null)
		{
			mEndPos = end.position + offsetPos;
		}
		linePrefab = Resources.Load<GameObject>(linePrefabPath);
		arrowPrefab = Resources.Load<GameObject>(arrowPrefabPath);
	}

	/// <summary>
	/// Repeats Awake's setup and then builds at once, so the arrow can be rebuilt from the
	/// component's context menu after moving the endpoints.
	/// </summary>
	[ContextMenu("Preview")]
	private void preview()
	{
		if (start != null)
		{
			mStartPos = start.position + offsetPos;
		}
		if (end != null)
		{
			mEndPos = end.position + offsetPos;
		}
		linePrefab = Resources.Load<GameObject>(linePrefabPath);
		arrowPrefab = Resources.Load<GameObject>(arrowPrefabPath);
		Show();
	}

	public void Play(float timeInterval, EventDelegate ed = null)
	{
		onShowPathAnimFinished.Clear();
		if (ed != null)
		{
			onShowPathAnimFinished.Add(ed);
		}
		// Stops an earlier show run; otherwise two coroutines would add pieces under the same
		// parent at once.
		StopAllCoroutines();
		StartCoroutine(show(timeInterval));
	}

	private IEnumerator show(float timeInterval)
	{
		// If either prefab failed to load nothing is built, but the callbacks below still fire.
		if (linePrefab != null && arrowPrefab != null)
		{
			foreach (Transform child in base.transform)
			{
				// Object.Destroy takes effect at the end of the frame, so the children are still
				// there while this loop walks them.
				Object.Destroy(child.gameObject);
			}
			// The upper bound is numSegments itself, so this only raises small values: 1 becomes
			// 2, 10 stays 10; the result is written back to the field.
			numSegments = Mathf.Clamp(numSegments, 2, numSegments);
			// When the path runs toward +X, each piece gets its local Y scale negated, mirroring
			// it.
			bool flipY = ((mEndPos.x > mStartPos.x) ? true : false);
			for (int i = 0; i < numSegments; i++)
			{
				float weightPerSeg = 1f / (float)numSegments;
				// Samples the centre of each equal slice: with 10 segments the weights are 0.05,
				// 0.15 … 0.95, so no piece sits exactly on an endpoint.
				float weight = (0.5f + (float)i) * weightPerSeg;
				Vector3 pos = GMath.HermiteInterpolation(mStartPos, startTangent, mEndPos, endTangent, weight);
				Vector3 tangent = GMath.HermiteInterpolationTangent(mStartPos, startTangent, mEndPos, endTangent, weight);
				Quaternion rotation = Quaternion.identity;
				// Faces the piece along the curve tangent; the prefab's own rotation is then
				// applied on top so its authored orientation is kept.
				rotation.SetLookRotation(tangent);
				GameObject seg;
				if (i == numSegments - 1)
				{
					Quaternion rot = rotation * arrowPrefab.transform.rotation;
					seg = Object.Instantiate(arrowPrefab, pos, rot) as GameObject;
				}
				else
				{
					Quaternion rot2 = rotation * linePrefab.transform.rotation;
					seg = Object.Instantiate(linePrefab, pos, rot2) as GameObject;
				}
				// Parenting under this transform is what lets the next rebuild find and destroy
				// the piece.
				seg.transform.parent = base.transform;
				if (flipY)
				{
					seg.transform.localScale = new Vector3(seg.transform.localScale.x, 0f - seg.transform.localScale.y, seg.transform.localScale.z);
				}
				// The wait also follows the arrowhead, so the callbacks fire one interval after
				// the last piece appears.
				yield return new WaitForSeconds(timeInterval);
			}
		}
		EventDelegate.Execute(onShowPathAnimFinished);
	}

	/// <summary>
	/// Synchronous build; passing false only clears the pieces. With a missing prefab it returns
	/// before clearing anything.
	/// </summary>
	public void Show(bool show = true)
	{
		if (!(linePrefab != null) || !(arrowPrefab != null))
		{
			return;
		}
		// Children are copied into an array first, so the destroy loop does not walk the live
		// child list.
		GameObject[] array = new GameObject[base.transform.childCount];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = base.transform.GetChild(i).gameObject;
		}
		GameObject[] array2 = array;
		foreach (GameObject gameObject in array2)
		{
			NGUITools.Destroy(gameObject);
		}
		if (!show)
		{
			return;
		}
		numSegments = Mathf.Clamp(numSegments, 2, numSegments);
		bool flipY = ((mEndPos.x > mStartPos.x) ? true : false);
		for (int j = 0; j < numSegments; j++)
		{
			float num = 1f / (float)numSegments;
			float num2 = (0.5f + (float)j) * num;
			Vector3 vector = GMath.HermiteInterpolation(mStartPos, startTangent, mEndPos, endTangent, num2);
			Vector3 forward = GMath.HermiteInterpolationTangent(mStartPos, startTangent, mEndPos, endTangent, num2);
			Quaternion rotation = Quaternion.identity;
			rotation.SetLookRotation(forward);
			GameObject gameObject2;
			if (j == numSegments - 1)
			{
				Quaternion rot = rotation * arrowPrefab.transform.rotation;
				gameObject2 = Object.Instantiate(arrowPrefab, vector, rot) as GameObject;
			}
			else
			{
				Quaternion rot2 = rotation * linePrefab.transform.rotation;
				gameObject2 = Object.Instantiate(linePrefab, vector, rot2) as GameObject;
			}
			gameObject2.transform.parent = base.transform;
			if (flipY)
			{
				gameObject2.transform.localScale = new Vector3(gameObject2.transform.localScale.x, 0f - gameObject2.transform.localScale.y, gameObject2.transform.localScale.z);
			}
		}
	}
}
