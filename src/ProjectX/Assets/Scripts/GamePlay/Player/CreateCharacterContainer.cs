/*
 * Runs the character creation form: gender buttons toggle a highlight, a random name fills the
 * name input, and Confirm validates the name before sending a create request. OnResult handles the
 * server answer, storing the name and photo and showing the prologue on success.
 */
using UnityEngine;


public class CreateCharacterContainer : MonoBehaviour {

	const int MALE = 1;
	const int FEMALE = 2;
	
	/// <summary>
	/// Holds MALE or FEMALE; MakeRandomName reads it, so generated names follow the current gender.
	/// </summary>
	int gender = MALE;
	string mName = string.Empty;
		
	void Start ()
	{
		// Female is selected before the first random name, so the initial name is generated for
		// female.
		SwitchPortrait(FEMALE);
		
		MakeRandomName();
		
		UIEventListener.Get(transform.Find("Male").gameObject).onClick = onSelectMale;
		UIEventListener.Get(transform.Find("Female").gameObject).onClick = onSelectFemale;
		UIEventListener.Get(transform.Find("Confirm").gameObject).onClick = onConfirmButtonClick;
		 
		UIEventListener.Get(transform.Find("Rand").gameObject).onClick = onRandButtonClick;
		
		
	}
	

	void SwitchPortrait(int select)
	{
		GameObject maleHightLight = transform.Find("Male/Highlight").gameObject;
		GameObject femaleHightLight = transform.Find("Female/Highlight").gameObject;
		maleHightLight.SetActive(false);
		femaleHightLight.SetActive(false);
		
		switch(select)
		{
			case MALE:   maleHightLight.SetActive(true); gender = MALE; break;
			case FEMALE: femaleHightLight.SetActive(true); gender = FEMALE; break;
		}
	}
	
	void onSelectMale(GameObject obj)
	{
		SwitchPortrait(MALE);
	}
	void onSelectFemale(GameObject obj)
	{
		SwitchPortrait(FEMALE);
	}

	void onConfirmButtonClick(GameObject button)
	{
		
		mName = transform.Find("Name").gameObject.GetComponent<UIInput>().value;
		mName = mName.Trim();
		// Names are trimmed first; an empty result, more than 5 characters, a digit as the first
		// character or a filtered word each show a hint and send nothing.
		if(string.IsNullOrEmpty(mName) || mName=="")
		{
			HintContainer.Create(GameConfig.Prop.GetText(21005));
			return;
		}
		
		if(mName.Length > 5)
		{
			HintContainer.Create(GameConfig.Prop.GetText(21023, 5));
			return;
		}
		string firstChr = mName.Substring(0, 1);
		int firstNum = 0;
		if(int.TryParse(firstChr, out firstNum))
		{
			HintContainer.Create(GameConfig.Prop.GetText(21401));
			return;
		}
		if (WordFilter.NeedFilter(mName)) { HintContainer.Create(GameConfig.Prop.GetText(14017)); return; }
		
		Server.Send(NetProtocol.Server.createCharacter( mName,  gender));
	}
	
	void onRandButtonClick(GameObject button)
	{
		MakeRandomName();
	}
	
	void MakeRandomName()
	{
		mName = GameConfig.Prop.randName.MakeName(gender);
		transform.Find("Name").gameObject.GetComponent<UIInput>().value = mName;
	}
	
	public void OnResult(int code, string mName, int photo)
	{
		// Code 0 stores the name and photo, sets Photos to a one-item bracketed list such as [3]
		// for photo 3, and shows the prologue. Code 1 shows a hint and clears the input. Other
		// codes do nothing.
		switch(code)
		{
		case 0:
			PlayerData.Name = mName;
			PlayerData.Photo = photo;
			PlayerData.Photos = string.Format("[{0}]", PlayerData.Photo);

			PlayerData.StageReward = 2;
			FindObjectOfType<FirstEnterGame>().ShowPrologue();
			break;
		case 1:
			HintContainer.Create(GameConfig.Prop.GetText(14001));
			transform.Find("Name").gameObject.GetComponent<UIInput>().value = string.Empty;
			mName = string.Empty;
			break;
		}
	}
}
