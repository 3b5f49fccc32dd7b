/*
 * Defines a stage and its nested parts: the StageDataReward bundle, dialog id lists and tactics,
 * all kept in PropStage keyed by Id. StageDataReward is also used by other config types in the
 * namespace, and MatchData reuses StageDataTactics. IsValid and TotalReward inspect one reward
 * bundle, while IsSlotHide and IsElite answer questions about one stage.
 */
using LitJson;

/// <summary>
/// 关卡, 奖励数据配置
/// </summary>
namespace GameConfig
{
	//关卡基本数据类型
	public class StageDataReward
	{
		public StageDataReward()
		{
		}
		//经验
		[CreateSetter] public int Exp { get; set; }
		//晶钻
		[CreateSetter] public int Coin { get; set; }
		//点券
		[CreateSetter] public int Ingot {get; set;}
		//掉落道具
		[CreateSetter] public int ItemID {get; set;}
		//道具数量
		[CreateSetter] public int ItemCount {get; set;}
		//掉落卡牌
		[CreateSetter] public int CardID {get; set;}
		//卡牌数量
		[CreateSetter] public int CardCount {get; set;}
		//掉落头像
		[CreateSetter] public int Photo {get; set;}
		//军功
		[CreateSetter] public int SkillPoint {get; set;}
		//黑钻
		[CreateSetter] public int BlackDiamond {get; set;}
		
		//灵魂
		[CreateSetter] public int Soul {get; set;}
		//黑曜石碎片
		[CreateSetter] public int Fragment {get; set;}
		//钢铁
		[CreateSetter] public int Iron {get; set;}
		//黑曜石矿
		[CreateSetter] public int MinePower {get; set;}
		//精英关卡积分
		[CreateSetter] public int ElitePoint {get; set;}
		
		/// <summary>
		/// True when any of Exp, Coin, Ingot, ItemID, CardID, SkillPoint or Fragment is nonzero.
		/// BlackDiamond, Photo, Soul, Iron, MinePower, ElitePoint and the count fields are not
		/// checked, so a bundle that holds only Soul returns false.
		/// </summary>
		public bool IsValid()
		{
			return Exp != 0 || Coin != 0 || Ingot != 0 || ItemID != 0 || CardID != 0 || SkillPoint != 0 || Fragment != 0;
		}

		/// <summary>
		/// Counts the nonzero reward kinds among ten fields: Exp, Coin, Ingot, ItemID, CardID,
		/// SkillPoint, BlackDiamond, Photo, Soul and Fragment. ItemCount, CardCount, Iron,
		/// MinePower and ElitePoint are not counted. Example: Exp 50, Coin 0, CardID 3 and Soul 10
		/// give 3. Negative values count as well, since only != 0 is tested.
		/// </summary>
		public int TotalReward()
		{
			int count = 0;
			if (Exp != 0)
            {
                count++;
            }
			
			if (Coin != 0)
            {
                count++;
            }
			
			if (Ingot != 0)
            {
                count++;
            }
			
			if (ItemID != 0)
            {
                count++;
            }
			
			if (CardID != 0)
            {
                count++;
            }

			if (SkillPoint != 0)
			{
				count++;
			}

			if (BlackDiamond != 0)
			{
				count++;
			}

			if (Photo != 0)
			{
				count++;
			}

			if (Soul != 0)
			{
				count++;
			}

			if (Fragment != 0)
			{
				count++;
			}

			return count;
		}
	}
	
	//关卡奖励
	public class StageDataDialog
	{
		public StageDataDialog()
		{
		}
		//进场战斗
		[CreateSetter] public int[] FightBefore { get; set; }
		//战前对话
		[CreateSetter] public int[] WinBefore { get; set; }
		//战后对话
		[CreateSetter] public int[] WinAfter { get; set; }
		//失败对话0
		[CreateSetter] public int[] LoseBefore { get; set; }
		//失败对话1
		[CreateSetter] public int[] LoseAfter { get; set; }
	}
	
	//战术配置
	public class StageDataTactics
	{
		public StageDataTactics()
		{
		}
		//战术名字
		[CreateSetter] public string Title { get; set; }
		//战术描述
		[CreateSetter] public string Content { get; set; }
		//对手出牌轮次
		[CreateSetter] public int OppSequence { get; set; }
		//自身布局类型
		[CreateSetter] public int SelfType { get; set; }
		//自身出牌轮次
		[CreateSetter] public int SelfSequence { get; set; }
		//轮次牌值
		[CreateSetter] public int[] SelfCards { get; set; }
	}
	
	//关卡
	public class StageData
	{
		public StageData()
		{
		}
		//id
		[CreateSetter] public int Id { get; set; }
		//先手玩家
		[CreateSetter] public int Plyfirst { get; set; }
		//后手玩家
		[CreateSetter] public int Plynext { get; set; }
		//先手怪物
		[CreateSetter] public int First {get; set;}
		//后手怪物
		[CreateSetter] public int Next {get; set;}
		//奖励
		[CreateSetter] public StageDataReward Reward { get; set; }
		//掉落
		[CreateSetter] public StageDataReward Reward2 { get; set; }
		//是否里boss
		[CreateSetter] public int Boss {get; set;}
		//地域属性
		[CreateSetter] public string Field {get; set;}
		//奖励图文案
		[CreateSetter] public string Photo {get; set;}
		//相关对话
		[CreateSetter] public StageDataDialog Dialog { get; set; }
		//关卡过程隐藏的布局类型
		[CreateSetter] public int[] SlotHide {get; set;}
		//关卡名字
		[CreateSetter] public string Name {get; set;}
		//备注
		[CreateSetter] public string Comment {get; set;}
		//战术
		[CreateSetter] public StageDataTactics Tactics {get; set;}
		//失败提示语
		[CreateSetter] public int[] FailTip {get; set;}
		//是否精英关卡
		[CreateSetter] public int Elite {get; set;}
		//金币上限
		[CreateSetter] public int CostLimit {get; set;}
		//快速考试提示词
		[CreateSetter] public int[] Tips {get; set;}

		//判断栏位是否在关卡中隐藏
		public bool IsSlotHide(int slot)
		{
			// A stage without a SlotHide list hides no slot.
			if(SlotHide == null)
			{
				return false;
			}
			// Linear scan that stops at the first match; repeated values in SlotHide do not change
			// the result.
			foreach(int hide in SlotHide)
			{
				if(hide == slot)
				{
					return true;
				}
			}
			return false;
		}

		//是否精英关
		public bool IsElite()
		{
			// Only the value 1 marks an elite stage; 2 or any other nonzero value does not.
			return Elite == 1;
		}
	}
	
	public class PropStage: ConfigProp<StageData>
	{
		
		private const string name = "propStage";
		
		public override string GetName()
		{
			return name;
		}

		public override void Load(string jsonText)
		{
			// Add rejects a repeated Id in the JSON, while AddItem replaces an earlier row with
			// the same Id.
			StageData[] list = JsonMapper.ToObject<StageData[]>(jsonText);
			foreach(StageData node in list)
			{
				data.Add(node.Id, node);
			}
		}

		protected override void AddItem(SLua.LuaState lua)
		{
			StageData node = GenerateNode(lua, typeof(StageData), true) as StageData;
			data[node.Id] = node;
		}
	}
}
