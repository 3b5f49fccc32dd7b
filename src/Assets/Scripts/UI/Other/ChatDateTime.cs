using UnityEngine;

public class ChatDateTime : MonoBehaviour
{
	private UILabel labelDateTime;

	private void Awake()
	{
		this.labelDateTime = transform.Find("Label").GetComponent<UILabel>();
	}

	// Use this for initialization
	void Start () 
	{

	}

	// Update is called once per frame
	void Update () 
	{

	}

	/// <summary>
	/// Shows month, day and hour, matching the hour-precision key used to insert these headers.
	/// </summary>
	public void UpdateView(int tm)
	{
		System.DateTime dateTime = GalaxyUtility.SysUtility.TimeStampToDateTime(tm);
		labelDateTime.text = GameConfig.Prop.GetText(14137,dateTime.Month,dateTime.Day,dateTime.Hour);
	}
}
