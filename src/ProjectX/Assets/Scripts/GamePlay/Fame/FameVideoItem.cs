/*
 * Shows one recorded fame battle as a row, with the fame owner on the left, the opponent on the
 * right and win markers. On click it asks for confirmation before saving return state and
 * requesting the battle replay.
 */
using UnityEngine;


public class FameVideoItem : MonoBehaviour
{
	private UISprite spriteLPortrait;
	private UILabel labelLName;
	private UISprite spriteRPortrait;
	private UILabel labelRName;
	private UISprite spriteStateMark;
	private UISprite spriteLWinMark;
	private UISprite spriteRWinMark;
	
	private int iFamePid = 0;
	private int iVideoId = 0;
	
	public int FamePid { get { return iFamePid; } }
	public int VideoId { get { return iVideoId; } }
	 
	private void Awake()
	{
		spriteLPortrait = transform.Find("LeftPortrait").GetComponent<UISprite>();
		labelLName = transform.Find("LeftName").GetComponent<UILabel>();
		spriteRPortrait = transform.Find("RightPortrait").GetComponent<UISprite>();
		labelRName = transform.Find("RightName").GetComponent<UILabel>();
		spriteStateMark = transform.Find("StateMark").GetComponent<UISprite>();
		spriteLWinMark = transform.Find("LeftWinMark").GetComponent<UISprite>();
		spriteRWinMark = transform.Find("RightWinMark").GetComponent<UISprite>();
		
		UIEventListener.Get(gameObject).onClick = OnClickVideo;
	}
	
	public void UpdateView(int famePid, int videoId)
	{
		iFamePid = famePid;
		iVideoId = videoId;
		FameVideo fameVideo = FameMgr.Instance.GetOneFameVideo(iFamePid, iVideoId);
		Fame ownFame = FameMgr.Instance.GetOneFameByPid(iFamePid);
		// Nothing is updated when the video is not found, so the row keeps whatever it showed
		// before.
		if (fameVideo != null) {
			spriteLPortrait.spriteName = ownFame.PhotoPath;
			labelLName.text = ownFame.name;
			spriteRPortrait.spriteName = fameVideo.PhotoPath;
			labelRName.text = fameVideo.name;
			// win holds the winner's pid or 0. A value of 0 shows the state mark, a value equal to
			// the owner's pid marks the left side, and a value equal to the video's pid marks the
			// right side.
			spriteStateMark.gameObject.SetActive(fameVideo.win == 0);
			spriteLWinMark.gameObject.SetActive(fameVideo.win > 0 && fameVideo.win == ownFame.pid);
			spriteRWinMark.gameObject.SetActive(fameVideo.win > 0 && fameVideo.win == fameVideo.pid);
		}
	}
	
	private void OnClickVideo( GameObject go )
	{
		FameVideo fv = FameMgr.Instance.GetOneFameVideo(iFamePid, iVideoId);
		if (fv != null) {
			ConfirmBox.Create(GameConfig.Prop.GetText(11782), delegate() {
				// MemoryData runs inside the confirm callback, so cancelling leaves the saved fame
				// state untouched.
				MemoryData();
				Battle.Instance.QueryViewBattle(fv.fsn);
			});
		}
	} 
		
	
	private void MemoryData()
	{
		FameMain.fameStateData = new FameRedirectData();
		FameMain.fameStateData.fameId = iFamePid;
		FameMain.fameState = FameMain.FameState.FameVideo;
	}
}
