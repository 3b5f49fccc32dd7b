/*
 * Keeps the ChapterPrologue child hidden until ShowPrologue is called, and starts the main
 * background music on start.
 */
using UnityEngine;

public class FirstEnterGame : MonoBehaviour 
{
	void Awake()
	{
		transform.Find("ChapterPrologue").gameObject.SetActive(false);
	}

	void Start()
	{
		FindObjectOfType<BGMusic>().PlayMusic(BGMusic.MusicIndex.Main);
	}

	public void ShowPrologue()
	{
		transform.Find("ChapterPrologue").gameObject.SetActive(true);
	}
}
