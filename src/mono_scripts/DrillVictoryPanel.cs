/*
 * Runs the victory sequence after a drill battle as a chain of coroutines: plate animation and
 * stars, then quest progress notices, then the reward reveal, and finally either a collect button
 * or click-to-continue. Create reuses any panel already in the scene or builds one from the prefab
 * under the top UI root. Show waits for the blurred background to be fetched before anything
 * plays. Rewards are looked up again from the drill config for Battle.Instance.FieldId at each
 * step. The collect step starts the own totals at the PlayerData value minus the reward, then
 * brings them up to the PlayerData value.
 */
using UnityEngine;
using System.Collections;

	public class DrillVictoryPanel : MonoBehaviour {
		
		/// <summary>
		/// Set in code by the caller. addClickBackgroundFunc wraps it as a one-shot EventDelegate
		/// on the blurred background's click list. If it is null, no handler is added, but
		/// ClickToContinue is still shown.
		/// </summary>
		[HideInInspector]
		public EventDelegate.Callback onClickBackground;
		
		public AudioClip audioCoinExplode;
		
		public AudioClip audioCoinGain;
		
		public AudioClip audioExpExplode;
		
		public AudioClip audioExpGain;
		
		private void Awake()
		{
			// The click handler is wired in Awake, before Show is called. OnShowReward fades the
			// button in only when at least one reward is nonzero.
			GameObject button = transform.FindChild("ButtonGetReward").gameObject;
			UIEventListener.Get(button).onClick = onButtonGetRewardClick;
		}
		
		public static DrillVictoryPanel Create()
		{
			// FindObjectOfType returns a panel already in the scene, so a second Create returns
			// that instance instead of adding another.
			DrillVictoryPanel instance = FindObjectOfType<DrillVictoryPanel>();
			if (instance == null)
			{
				UIRoot root = NGUIHelper.GetTopRoot();
				GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Battle/Drill_Victory_Panel");
				GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
				obj.transform.localScale = Vector3.one;
				instance = obj.GetComponent<DrillVictoryPanel>();
			}
			return instance;
		}
		
		public void Show()
		{
			UIBluredBackground background = this.GetComponent<UIBluredBackground>();
			// Nothing plays until UIBluredBackground invokes onBluredBgFetched. This assignment
			// replaces any callback set there earlier.
			background.onBluredBgFetched = show;
		}
		
		private void show()
		{
			StartCoroutine(playVictoryAnim());
		}
		
		private IEnumerator playVictoryAnim()
		{
			GameObject plate = transform.FindChild("VictoryPlate").gameObject;
			plate.animation.Play("VictoryPlateShow");
			// Waits for the clip's own length, so the move-up begins exactly when VictoryPlateShow
			// ends.
			yield return new WaitForSeconds(plate.animation.GetClip("VictoryPlateShow").length);
			
			float moveupTime = 0.3f;
			// The plate moves from the local origin up 200 units while scaling from 1 to 0.8. Both
			// tweens run together for 0.3 s on a linear curve.
			NGUITools.AddMissingComponent<TweenPosAnim>(plate).Play(
				Vector3.zero, 
				new Vector3(0, 200f ,0), 
				moveupTime, 
				GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR),
				TweenPosAnim.Space.LOCAL,
			    true);
			NGUITools.AddMissingComponent<TweenScaleAnim>(plate).Play(Vector3.one, 0.8f * Vector3.one, moveupTime, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
			yield return new WaitForSeconds(moveupTime);
			
			// With eliteStar 0, the star step is skipped entirely. For eliteStar 2, stars "1" and
			// "2" get the "star" sprite and a scale tween 0.3 s apart, and "3" is left as it is.
			// Values above 3 still light only the three named children.
			if (Battle.Instance.eliteStar > 0)
			{
				GameObject stars = transform.Find("Star").gameObject;
				NGUITools.AddMissingComponent<TweenColorAnim>(stars).Play(
					new Color(1.0f,1.0f,1.0f,0.0f),
					new Color(1.0f,1.0f,1.0f,1.0f),
					0.2f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
				
				yield return new WaitForSeconds(0.2f);
				
				for (int i = 1; i <= 3; i++)
				{
					if (i <= Battle.Instance.eliteStar)
					{
						UISprite star = stars.transform.Find(i.ToString()).GetComponent<UISprite>();
						star.spriteName = "star";
						NGUITools.AddMissingComponent<TweenScaleAnim>(star.gameObject).Play(new Vector3(1.0f,1.0f,1.0f), new Vector3(3.0f,3.0f,3.0f), 0.3f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN_FALL));
						yield return new WaitForSeconds(0.3f);
					}
				}
			}
			
			ShowQuestProcess();
		}	
		
		private void ShowQuestProcess()
		{
			StartCoroutine(OnShowQuestProcess());
		}
		
		private IEnumerator OnShowQuestProcess()
		{
			bool process = false;
			bool isShowquest= false;
			// If the block check for 10023 returns true, no quest notices are shown.
			isShowquest = BootcampMgr.Instance.CheckBlockById(10023);
			if(!isShowquest)
			{
				foreach(Routine routine in RoutineMgr.Instance.Data.Values)
				{
					// Each updated routine gets one notice, and its flag is cleared so it is not
					// announced again. Notices are spaced 0.5 s apart.
					if(routine.IsUpdated)
					{
						QuestProcessPanel panel = QuestProcessPanel.Instance;
						panel.ShowNotice(routine);
						routine.IsUpdated = false;
						process = true;
						
						
						yield return new WaitForSeconds(0.5f);
					}
				}
			}
			// After at least one notice, an extra 1.5 s passes before the rewards appear. With no
			// notices, the rewards follow at once.
			if(process){
				
				yield return new WaitForSeconds(1.5f);
			}
			ShowReward();
		}
		
		
		private void ShowReward()
		{
			StartCoroutine(OnShowReward());
		}

		private IEnumerator OnShowReward()
		{
			GameObject prop = transform.Find("Reward/Reward_Prop").gameObject;
			GameObject coin = transform.Find("Reward/Coin").gameObject;
			GameObject skillPoint = transform.Find("Reward/SkillPoint").gameObject;
			GameObject rewardButton = transform.Find("ButtonGetReward").gameObject;
			GameObject rewardTitle = transform.Find("Reward/Title").gameObject;

			// The reward is looked up by the current FieldId. playGetRewardAnim and
			// increaseCoinNum repeat this lookup, so Battle.Instance must still hold the same
			// field when they run.
			GameConfig.DrillReward data = GameConfig.Prop.propDrill.Get(Battle.Instance.FieldId).Reward;
			
			NGUITools.AddMissingComponent<TweenColorAnim>(rewardTitle).Play(
					 new Color(1.0f,1.0f,1.0f,0.0f),
					 new Color(1.0f,1.0f,1.0f,1.0f),
					 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
			
			// Coin, skill point and item rewards fade in that order, each nonzero one taking 0.5
			// s. isShowBtn records whether any of them appeared. If all three are 0, the collect
			// button never fades in and the panel goes straight to click-to-continue.
			bool isShowBtn = false;
			if (data.Coin != 0)
			{
				isShowBtn = true;
				coin.GetComponentInChildren<UILabel>().text = data.Coin.ToString();
				NGUITools.AddMissingComponent<TweenColorAnim>(coin).Play(
					 new Color(1.0f,1.0f,1.0f,0.0f),
					 new Color(1.0f,1.0f,1.0f,1.0f),
					 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
				yield return new WaitForSeconds(0.5f);
			}
			
			if (data.SkillPoint != 0)
			{
				
				isShowBtn = true;
				skillPoint.GetComponentInChildren<UILabel>().text = data.SkillPoint.ToString();
				NGUITools.AddMissingComponent<TweenColorAnim>(skillPoint).Play(
					 new Color(1.0f,1.0f,1.0f,0.0f),
					 new Color(1.0f,1.0f,1.0f,1.0f),
					 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
				yield return new WaitForSeconds(0.5f);
			}
			
			if (data.ItemID != 0)
			{
				
				isShowBtn = true;
				prop.GetComponent<RewardProp>().UpdateItemInfo(data.ItemID, data.ItemCount);
				NGUITools.AddMissingComponent<TweenColorAnim>(prop).Play(
					 new Color(1.0f,1.0f,1.0f,0.0f),
					 new Color(1.0f,1.0f,1.0f,1.0f),
					 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
				yield return new WaitForSeconds(0.5f);
			}

			if (isShowBtn)
			{
				NGUITools.AddMissingComponent<TweenColorAnim>(rewardButton).Play(
					new Color(1.0f,1.0f,1.0f,0.0f),
					new Color(1.0f,1.0f,1.0f,1.0f),
					 1.0f,
					 GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN)
				);
			}
			else
			{
				addClickBackgroundFunc();
			}
		}
		
		
		private void addClickBackgroundFunc()
		{
			if (onClickBackground != null)
			{
				EventDelegate eventDel = new EventDelegate(onClickBackground);
	            eventDel.oneShot = true;
				gameObject.GetComponent<UIBluredBackground>().click.Add(eventDel);
			}
			GameObject clickToContinue = transform.FindChild("ClickToContinue").gameObject;
			clickToContinue.AddComponent<TweenColorAnim>().PlayAlphaOnly(
				0.0f, 1.0f, 0.5f,         GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR));
			clickToContinue.GetComponent<TweenScale>().PlayForward();
		}
		
		private void onButtonGetRewardClick(GameObject button)
		{
			// Disables the button first, so a second click during its 0.3 s fade-out cannot start
			// playGetRewardAnim again.
			NGUIHelper.EnableButtonClick(button, false);
			NGUITools.AddMissingComponent<TweenColorAnim>(button).PlayAlphaOnly(1.0f, 0.0f, 0.3f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
			StartCoroutine(playGetRewardAnim());
		}
		
		private IEnumerator playGetRewardAnim()
		{
			
			GameConfig.DrillReward data = GameConfig.Prop.propDrill.Get(Battle.Instance.FieldId).Reward;

			bool isShow = false;
			
			if (data.Coin != 0)
			{
				isShow = true;
				GameObject ownCoin = transform.FindChild("Own_Coin").gameObject;
				// The own coin label starts below the current total. For example, with Coin 1200
				// and a reward of 200 it shows 1000, and increaseCoinNum later counts it up to
				// 1200.
				ownCoin.GetComponentInChildren<UILabel>().text = (PlayerData.Coin - data.Coin).ToString();
				NGUITools.AddMissingComponent<TweenColorAnim>(ownCoin).Play(
					 new Color(1.0f,1.0f,1.0f,0.0f),
					 new Color(1.0f,1.0f,1.0f,1.0f), 1.0f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
				
				// Flies coin effects from the reward sprite to the own coin icon, playing the
				// explode and gain clips passed in.
				UIFlyTo.Begin(
					transform.FindChild("Reward/Coin/Sprite").gameObject,
					ownCoin.transform.FindChild("Icon").gameObject,
					"Prefabs/UI/Battle/BattleResultCoin", 
					data.Coin,
					audioCoinExplode,
					audioCoinGain);
				
				// Invoke looks the method up by name 0.8 s later, so the string must match
				// increaseCoinNum exactly.
				this.Invoke("increaseCoinNum", 0.8f);
			}
			
			if (data.SkillPoint != 0)
			{
				isShow = true;
				GameObject ownSkillPoint = transform.FindChild("Own_Skill_Point").gameObject;
				// Skill points also start at the total minus the reward, but increaseSkillPointNum
				// sets the final value in one step instead of counting up.
				ownSkillPoint.GetComponentInChildren<UILabel>().text = (PlayerData.SkillPoint - data.SkillPoint).ToString();
				NGUITools.AddMissingComponent<TweenColorAnim>(ownSkillPoint).Play(
					 new Color(1.0f,1.0f,1.0f,0.0f),
					 new Color(1.0f,1.0f,1.0f,1.0f), 1.0f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
				
				UIFlyTo.Begin(
					transform.FindChild("Reward/SkillPoint/BattleResultGem").gameObject,
					ownSkillPoint.transform.FindChild("Icon").gameObject,
					"Prefabs/UI/Battle/BattleResultSkillPoint", 
					data.SkillPoint,
					audioExpExplode,
					audioExpGain);
				
				this.Invoke("increaseSkillPointNum", 0.8f);
			}
			
			if (data.ItemID != 0)
			{
				isShow = true;
				GameObject ownBag = transform.FindChild("ButtonBag").gameObject;
				// The bag button gets its click handler only when an item reward exists. Clicking
				// it loads the Bag scene asynchronously.
				UIEventListener.Get(ownBag).onClick = OnClickBag;
				NGUITools.AddMissingComponent<TweenColorAnim>(ownBag).Play(
					 new Color(1.0f,1.0f,1.0f,0.0f),
					 new Color(1.0f,1.0f,1.0f,1.0f), 1.0f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
				var extendBag = transform.FindChild("Reward/Reward_Prop/Item/ExtendBag").GetComponent<UISprite>();
				GameObject prefab = UIFlyTo.Begin(
					extendBag.gameObject,
					ownBag, 
					"Prefabs/UI/Battle/BattleResultBag", 
					data.ItemCount,
					audioExpExplode,
					audioExpGain);
				// Copies the ExtendBag sprite onto the flying object, so the icon in flight
				// matches the rewarded item.
				prefab.GetComponent<UISprite>().spriteName = extendBag.spriteName;
			}
			
			// If any reward was shown, waits 2.5 s for the fly and count animations before arming
			// click-to-continue. Otherwise it is armed at once.
			if (isShow)
			{
				yield return new WaitForSeconds(2.5f);
			}
			
			addClickBackgroundFunc();
		}
		
		private void increaseCoinNum()
		{
			GameConfig.DrillReward data = GameConfig.Prop.propDrill.Get(Battle.Instance.FieldId).Reward;
			
			GameObject ownCoinNum = transform.FindChild("Own_Coin/Number").gameObject;
            LabelNumValueChange change = NGUITools.AddMissingComponent<LabelNumValueChange>(ownCoinNum);
			// Counts the number label from the pre-reward total up to PlayerData.Coin over 1 s,
			// while the IncreaseSfx sprite is enabled and set to loop.
			change.ChangeValueFromTo(PlayerData.Coin - data.Coin, PlayerData.Coin, 1.0f);
			
	
			GameObject ownFXCoin = transform.FindChild("Own_Coin/IncreaseSfx").gameObject;
			ownFXCoin.transform.GetComponent<UISprite>().enabled=true;
			NGUITools.AddMissingComponent<SpriteAnim>(ownFXCoin).PlayLoop(30, 1.0f, null);
		}

		
		private void increaseSkillPointNum()
		{		
			GameObject ownSkillPont = transform.FindChild("Own_Skill_Point").gameObject;
			ownSkillPont.GetComponentInChildren<UILabel>().text = PlayerData.SkillPoint.ToString();
		}
		
		private void OnClickBag(GameObject go)
		{
			Application.LoadLevelAsync("Bag");
		}
	}
