/*
 * Label for one broadcast message: UpdateView colours marked parts of the text with two NGUI
 * colour codes, and GetWidth reports the label width that the top scroll uses.
 */
using UnityEngine;

public class BroadcastNode : MonoBehaviour {

	private UILabel labelMsg;

	void Awake () 
	{
		labelMsg = this.GetComponent<UILabel>();
	}

	public void UpdateView(string comment)
	{
        labelMsg.text = ColorSkillComment(comment);
	}
    string ColorSkillComment(string comment)
    {
        string wordStr = GalaxyUtility.StrUtility.ColorString(comment, '$', "[CC66FF]");
        return GalaxyUtility.StrUtility.ColorString(wordStr, '<', "[264de0]");
    }

	public int GetWidth()
	{
		return labelMsg.width;
	}
}
