/*
 * Adds a cover prefab under the top NGUI root and destroys it blockTime seconds later through a
 * delayed Invoke.
 */
using UnityEngine;
using System;


[RequireComponent(typeof(UITopPanel))]
public class BlockCover : MonoBehaviour
{
	public static BlockCover Create(float blockTime)
	{
		// An earlier cover is destroyed first, so a new call replaces its timer.
		BlockCover cover = UnityEngine.Object.FindObjectOfType<BlockCover>();
		if(cover != null)
			cover.destory();

		UIRoot root  = NGUIHelper.GetTopRoot();
		GameObject resource = Resources.Load<GameObject>("Prefabs/UI/Interface/BlockCover");
		GameObject obj = NGUITools.AddChild(root.gameObject, resource);
		cover = obj.GetComponent<BlockCover>();
		cover.apply(blockTime);

		return cover;
	}

	private void apply(float blockTime)
	{
		Invoke("destory", blockTime);
	}

	private void destory()
	{
		Destroy(gameObject);
	}
}
