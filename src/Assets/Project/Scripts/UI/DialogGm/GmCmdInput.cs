/*
 * Reads GM console input. A line starting with '/' is split into a command word and argument
 * tokens and run through GmCmd, and an unknown command shows a confirm box. Submitting an empty
 * line closes the console. Its text is kept in a static field and restored when a new console
 * starts.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System;

[RequireComponent (typeof(UIInput))]
public class GmCmdInput : MonoBehaviour {
	public	UITextList	textList;
	
	private static string cmdHistory;
	private UIInput mInput;
	
	// Use this for initialization
	private void Start () {
		mInput = GetComponent<UIInput>();
		mInput.label.maxLineCount = 1;
        if (textList != null)
        {
            textList.Add(cmdHistory);
        }
	}
	
	public void OnSubmit () {
		if(textList != null) {
			string content = NGUIText.StripSymbols(mInput.value);
			if(string.IsNullOrEmpty(content))
			{
                // Saved so the next console's Start can show this session's output.
                cmdHistory = textList.textLabel.text;
                GmConsole gm = GameObject.FindObjectOfType<GmConsole>();
                GameObject.Destroy(gm.gameObject);
                // Keeps GmRoot from recreating the console on the next Return press.
                GmConsole.CanCreate = false;
				return;
			}
			
			mInput.value = string.Empty;
			textList.Add(content);
			if(content[0] =='/')
			{
            	string ptn = @"(\w+)\s*(.*)";
            	Regex reg = new Regex(ptn, RegexOptions.IgnoreCase);
            	Match match = reg.Match(content);
				string strCMD = string.Empty;
				string strArg = string.Empty;
				// For "/give 5 10", group 1 is "give" and group 2 is "5 10"; \w skips the slash.
				if(match.Success && (!match.NextMatch().Success))
				{
					strCMD = match.Groups[1].ToString();
					strArg = match.Groups[2].ToString();
				}
				if(!string.Empty.Equals(strCMD) && GmCmd.Instance.ComtainCmd(strCMD))
				{
					GmCmd.Instance.Execute(strCMD,ToArgPack(strArg));
				}
				else
				{
                    ConfirmBox.Create(GameConfig.Prop.GetText(20000), onConfirmBox);
				}
			}
		}
	}

    void onConfirmBox()
    {
        GmConsole gm = GameObject.FindObjectOfType<GmConsole>();
        if (gm != null)
        {
            // Gives the console input focus back after the box closes.
            UICamera.selectedObject = gm.gameObject;
        }
    }
	
	public object[] ToArgPack(string argStr)
	{
        // Each match is a run of non-whitespace plus the whitespace after it, and each is added as
        // one string.
        string ptn = @"([^\s]+)\s*";
        Regex reg = new Regex(ptn, RegexOptions.IgnoreCase);
        Match match = reg.Match(argStr);
		System.Collections.Generic.List<object> argList = new System.Collections.Generic.List<object>();
		while(match.Success)
		{
			argList.Add(match.Value);
			match = match.NextMatch();
		}
		return argList.ToArray();
	}

}
