/*
 * Shows up to two hint buttons after a failed battle, each holding a tip id that selects its
 * localized label and the action run on click. UpdateInfo chooses the tip ids. It has to run
 * before Start, which reads them once to set labels, hide buttons whose tip is 0, and move Button1
 * to the origin when it is alone. Clicks go through onButtonClick to ExecuteTip. Depending on the
 * id and on Battle.Instance's mode, that opens the shop or leader cards, opens a tactics panel, or
 * sends a new battle request.
 */
using UnityEngine;



public class FailTipContainer : MonoBehaviour {
	
	
	/// <summary>
	/// A value of 0 means no tip. Ids 1 to 5 have both labels and actions.
	/// </summary>
	private int button1Tip;
	private int button2Tip;
	
	private GameObject button1;
	private GameObject button2;
	
	
	
	// Use this for initialization
	void Start () {
		
		this.button1 = this.transform.Find("Button1").gameObject;
		this.button2 = this.transform.Find("Button2").gameObject;
		
		UIEventListener.Get(this.button1).onClick = this.onButtonClick;
		UIEventListener.Get(this.button2).onClick = this.onButtonClick;
		
		if (this.button1Tip > 0)
		{
			this.button1.transform.Find("Label").GetComponent<UILocalize>().key = this.GetLabelKeyByTip(this.button1Tip);
		}
		else
		{
			this.button1.SetActive(false);
		}
		
		if (this.button2Tip > 0)
		{
			this.button2.transform.Find("Label").GetComponent<UILocalize>().key = this.GetLabelKeyByTip(this.button2Tip);
		}
		else
		{
			this.button2.SetActive(false);
		}
		
		
		// With no second tip, Button1 moves to the container's local origin.
		if (this.button2Tip == 0)
		{
			this.button1.transform.localPosition = new Vector3(0,0,0);
		}
		
	}
	
	
	
	public void UpdateInfo(int[] tips)
	{
		
		int tipNum = 0;
		if (tips != null)
		{
			tipNum = tips.Length;
		}
		
		this.button1Tip = 0;
		this.button2Tip = 0;
		
		// One tip fills only Button1, and two tips keep their order. With more than two, two
		// different indices are drawn at random. For tips {3,1,5}, if index1 is 2 (tip 5), the
		// loop redraws until index2 is 0 or 1. Equal values at different indices can still put the
		// same tip on both buttons.
		if (tipNum == 1)
		{
			this.button1Tip = tips[0];
		}
		else if (tipNum == 2)
		{
			this.button1Tip = tips[0];
			this.button2Tip = tips[1];
		}
		else if (tipNum > 2)
		{
			int index1 = UnityEngine.Random.Range(0, tipNum);
			
			this.button1Tip = tips[index1];
			
			int index2 = index1;
			
			while (index2 == index1)
			{
				index2 = UnityEngine.Random.Range(0, tipNum);
			}
			
			this.button2Tip = tips[index2];
			
		}
		
	}
	
	private void onButtonClick(GameObject go)
	{
		
		int selectTip = 0;
		
		if (go == this.button1)
		{
			selectTip = this.button1Tip;
		}
		else if (go == this.button2)
		{
			selectTip = this.button2Tip;
		}
		
		// A selectTip of 0, for example from a GameObject that matches neither button, does
		// nothing.
		if (selectTip > 0)
		{
			this.ExecuteTip(selectTip);
		}
	}
	
	
	private string GetLabelKeyByTip(int tip)
	{
		// Ids outside 1 to 5 return string.Empty as the key.
		switch (tip)
		{
			case 1:
			return "Label_162";
			case 2:
			return "Label_163";
			case 3:
			return "Label_164";
			case 4:
			{
				
				return "Label_165";
			}
			case 5:
			return "Label_172";
		}
		return string.Empty;
	}
	
	private void ExecuteTip(int tip)
	{
		
		switch (tip)
		{
			case 1:
			{
				// The shop opens only when the block check for 10008 returns false. A true result
				// returns without loading any scene.
				if (BootcampMgr.Instance.CheckBlockById(10008, true))
				{
					return;
				}
				UIWindowManager.LoadScene("Shop");
				break;
			}
			
			case 2:
				
				// If leader cards are not loaded yet, a getXcards request is sent instead of
				// opening the LeaderCard scene.
				if (LeaderCardMgr.Instance.IsLoaded)
				{
					UIWindowManager.LoadScene("LeaderCard");
				}
				else
				{
					Server.Send(NetProtocol.Server.getXcards());	
				}
				
				break;
				
			case 3:
				
				BattleTacticsShowPanel panel = BattleTacticsShowPanel.Instance;
				// Senior tactics are chosen when this field is at or below PlayerData.FightStage,
				// or when it has at least one recorded defeat. Otherwise Lower is chosen,
				// including when no count record exists.
				if (Battle.Instance.FieldId <= PlayerData.FightStage)
				{
					panel.tacticsType = BattleTacticsShowPanel.TacticsType.Senior;
				}
				else 
				{
					BattleStageCountData count = PlayerData.GetBattleStageCount(Battle.Instance.FieldId);
					
					if (count == null)
					{
						panel.tacticsType = BattleTacticsShowPanel.TacticsType.Lower;
					}
					else if (count.DefeatCount >= 1)
					{
						panel.tacticsType = BattleTacticsShowPanel.TacticsType.Senior;
					}
					else
					{
						panel.tacticsType = BattleTacticsShowPanel.TacticsType.Lower;
					}
				}
					
				panel.UpdateView(Battle.Instance.FieldId);
				
				break;
			case 4:
			{
				
				int modeId = Battle.Instance.ModeId;
				int stageId = Battle.Instance.FieldId;
				// Retries the battle by mode. Mode 0 resends solo with the same card set and
				// stage. Mode 1 sends match only if CheckCostCoin passes, then flags matching mode
				// 1, records the wait start and loads Home. Mode 3 sends contest and also sets the
				// open-door flag. Other modes do nothing.
				switch (modeId)
				{
					case 0:
						Server.Send(NetProtocol.Server.solo(PlayerData.CardSet, stageId, PlayerData.Xcard));
						break;
					case 1:
						if (PVPMain.CheckCostCoin(stageId))
						{
							Server.Send(NetProtocol.Server.match(PlayerData.CardSet, stageId, PlayerData.Xcard));
							MainContainer.pvpMatchingTrigger = true;
							MainContainer.pvpMatchingMode = 1;
							MatchWaitContainer.waitStartTime = System.DateTime.Now;
							UIWindowManager.LoadScene("Home");
						}
						break;
					case 3:
						Server.Send(NetProtocol.Server.contest(PlayerData.CardSet, PlayerData.Xcard));
						MainContainer.pvpMatchingTrigger = true;
						MainContainer.pvpMatchingMode = 3;
						MainContainer.playOpenDoorAnim = true;
						MatchWaitContainer.waitStartTime = System.DateTime.Now;
						UIWindowManager.LoadScene("Home");
						break;
				}
				break;
			}
			
			case 5:	
				
				int modeIdT = Battle.Instance.ModeId;
				int stageIdT = Battle.Instance.FieldId;
				
				GameConfig.StageDataTactics tactics = null;
				

				// The tactics text comes from the stage, match or contest config, depending on the
				// mode. Other modes leave tactics null, so no panel opens.
				switch (modeIdT)
				{
					case 0:
						tactics = GameConfig.Prop.propStage.Get(stageIdT).Tactics;
						break;
					case 1:
						tactics = GameConfig.Prop.propMatch.Get(stageIdT).Tactics;
						break;
					case 3:
						tactics = GameConfig.Prop.propContest.Get(stageIdT).Tactics;
						break;
				}
	
				if (tactics != null)
				{
					BattleTacticsPanel.Create(tactics.Title, tactics.Content);
				}
				break;
				
				
		}
		
	}
	
	
	
	
}
