/*
 * Describes match levels and keeps them in PropMatch keyed by Id, loaded from JSON or from a Lua
 * table. GetGemRange turns a level's Rate array into a short display string for the span of
 * positions with a nonzero rate.
 */
using System;
using LitJson;

/// <summary>
/// 快速匹配关卡数据
/// </summary>
namespace GameConfig
{
	//竞技场对手的数据
	public class MatchData
	{
		public MatchData()
		{
		}
		//id
		[CreateSetter] public int Id { get; set; }
		//匹配消耗金币
		[CreateSetter] public int CostCoin { get; set; }
		//金币限制
		[CreateSetter] public int CoinLimit { get; set; }
		//关卡标题
		[CreateSetter] public string Title {get; set;}
		//战斗场景名字
		[CreateSetter] public string TexScene {get; set;}
		//战斗场景的区分
		[CreateSetter] public string Field {get; set;}
        //关卡描述
        [CreateSetter] public string Description { get; set; }
        //每个出现几率
        [CreateSetter] public int[] Rate { get; set; }
        //奖励，竞技场不用
        [CreateSetter] public MatchDataReward Reward { get; set; }
		//2倍奖励,竞技场不用
		[CreateSetter] public MatchDataDoubleReward DoubleReward {get; set;}
		//掷骰子倍数要求
		[CreateSetter] public int[] DoubleTime {get; set;}
		//战斗失败的提示文案索引
		[CreateSetter] public int[] FailTip { get; set; }
		[CreateSetter] public int[] FailTip2 { get; set; }
		//战术
		[CreateSetter] public StageDataTactics Tactics { get; set; }

        /// <summary>
        /// Scans Rate once: min becomes the 1-based position of the first positive entry and max
        /// that of the last one, so zeros between them are ignored. For Rate = {0, 5, 0, 3} this
        /// gives min 2 and max 4 and returns "2~4"; for {0, 7} both are 2 and it returns "2"; if no
        /// entry is positive both stay 0 and it returns "0".
        /// </summary>
        public string GetGemRange()
        {
            int min = 0, max = 0;
            int total = Rate.Length;
            for (int i = 0; i < total; i++)
            {
                int rate = Rate[i];
                if (rate > 0)
                {
                    max = i + 1;
                    if(min == 0)
                    {
                        min = i + 1;
                    }
                }
            }
            if(min == max)
            {
                return min.ToString();
            }
            else
            {
                return String.Format("{0}~{1}", min, max);
            }
        }
	}

	//竞技场类
	public class PropMatch : ConfigProp<MatchData>
	{
		private const string name = "propMatch";
		
		public override string GetName()
		{
			return name;
		}
		
		public override void Load(string jsonText)
		{
			// JSON rows go in with Add, so a repeated Id fails the load, while AddItem assigns
			// through the indexer and a repeated Id from Lua replaces the earlier row.
			MatchData[] list = JsonMapper.ToObject<MatchData[]>(jsonText);
			foreach(MatchData node in list)
			{
				data.Add(node.Id, node);
			}
		}

		protected override void AddItem(SLua.LuaState lua)
		{
			MatchData node = GenerateNode(lua, typeof(MatchData), true) as MatchData;
			data[node.Id] = node;
		}
	}
}
