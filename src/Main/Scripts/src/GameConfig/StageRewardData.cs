/*
 * Loads stage-reward rows and, on the Lua path, sorts them into at most MaxGroup StageRewardGroup
 * slots indexed by each row's Group. A row with State 1 sets its group's start stage, a row with
 * State 2 sets its end stage, and a row with State 0 joins the group's sorted list of reward ids.
 * GetGroupByStageId then finds the group whose start-to-end range holds a stage. The JSON Load
 * fills only the Id lookup and builds no groups, and Load(lua) clears the slots first so each Lua
 * load rebuilds them.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 关卡奖励配置
/// </summary>
namespace GameConfig
{
	//关卡基本数据类型
	public class StageRewardGroup
	{
		public StageRewardGroup()
		{
		}
		
		[CreateSetter] public int Id { get; set; }
		//开始关卡ID
		[CreateSetter] public int BeginStageId { get; set; }
		
		//结束关卡ID
		[CreateSetter] public int EndStageId { get; set; }
		
		//开始关卡奖励ID
		[CreateSetter] public int BeginStageRewardId { get; set; }
		
		//结束关卡奖励ID
		[CreateSetter] public int EndStageRewardId { get; set; }

		/// <summary>
		/// Ids of the State 0 rows in this group, kept in ascending order by AddItem.
		/// </summary>
		public List<int> stageRewards = new List<int>();
	}


	//关卡基本数据类型
	public class StageRewardData
	{
		public StageRewardData()
		{
		}
		//id
		[CreateSetter] public int Id { get; set; }
		//关卡奖励名字
		[CreateSetter] public string Name { get; set; }
		//关卡ID，开始为0
		[CreateSetter] public int Stage { get; set; }
		//类型. 0单个关卡 1起点关卡 2终点关卡
		[CreateSetter] public int State { get; set; }
		//组ID
		[CreateSetter] public int Group {get; set;}
		//关卡奖励物品
		[CreateSetter] public StageDataReward Reward {get; set;}
		//文案
		[CreateSetter] public string Desc {get; set;}
		//是否属于精英
		[CreateSetter] public int Elite { get; set; }
		public bool IsElite()
		{
			return Elite == 1;
		}
	}

	//关卡奖励
	public class PropStageReward: ConfigProp<StageRewardData>
	{
		public const int MaxGroup = 20;
		
		private const string name = "propStageReward";
		/// <summary>
		/// Slot i holds the group whose Group value is i; a slot stays null until some row names
		/// it.
		/// </summary>
		private StageRewardGroup[] groups = new StageRewardGroup[MaxGroup];

		public override string GetName()
		{
			return name;
		}
		
		public override void Load(string jsonText)
		{
			StageRewardData[] list = JsonMapper.ToObject<StageRewardData[]>(jsonText);
			foreach(StageRewardData node in list)
			{
				data[node.Id] = node;
			}
		}

		protected override void AddItem(SLua.LuaState lua)
		{
			StageRewardData node = GenerateNode(lua, typeof(StageRewardData), true) as StageRewardData;

			// Group values 0 to 19 fit; 20 or more stops the load with an exception that names the
			// row Id.
			if(node.Group >= groups.Length)
			{
				throw new Exception(string.Format("stage reward {0} group overflow", node.Id));
			}
			
			StageRewardGroup group = groups[node.Group];
			
			if(group == null)
			{
				group = new StageRewardGroup();
				group.Id = node.Group;
				
				groups[node.Group] = group;
			}
			
			// A State other than 0, 1 or 2 leaves the group unchanged, but the row is still stored
			// below.
			switch (node.State) 
			{
				case 0: //奖励ID小于整体组的奖励ID
					{
						group.stageRewards.Add(node.Id);
						// Sorting after each add keeps the list ascending whatever order the rows
						// arrive in.
						group.stageRewards.Sort();
						break;
					}
				case 1: 
					{
						// The start row's own stage is left out: a start row at Stage 4 gives
						// BeginStageId 5, and an end row at Stage 9 gives EndStageId 9, so the
						// group covers stages 5 to 9 inclusive.
						group.BeginStageId = node.Stage + 1;
						group.BeginStageRewardId = node.Id;
						break;
					}
				case 2: 
					{
						group.EndStageId = node.Stage;
						group.EndStageRewardId = node.Id;
						break;
					}
			}
			
			data[node.Id] = node;
		}
		
		public override void Load(SLua.LuaState lua)
		{
			// Without this reset, slots filled by an earlier Lua load would remain, and their old
			// begin, end and reward ids would mix with the new rows.
			groups = new StageRewardGroup[MaxGroup];
			base.Load(lua);
		}


		//根据关卡获取关卡奖励组
		public StageRewardGroup GetGroupByStageId(int id)
		{
			// Returns the lowest-indexed group whose range holds id, so overlapping ranges resolve
			// to the smaller Group. A group with no start or end row keeps 0 for that bound; with
			// both bounds at 0 it matches only id 0.
			for(int i=0; i < groups.Length; i++)
			{
				StageRewardGroup group = groups[i] as StageRewardGroup;
				
				if(group == null)
				{
					continue;
				}
				
				if(id >= group.BeginStageId && id <= group.EndStageId)
				{
					return group;
				}
			}
			
			return null;
		}
		
		public StageRewardGroup GetGroupById(int id)
		{
			// No range check: id must be 0 to MaxGroup - 1, and a slot that was never filled
			// returns null.
			return groups[id];
		}
		
		public StageRewardGroup GetGroupByRewardId(int id)
		{
			// Goes from a reward id to its row and then to that row's Group slot; an id that does
			// not resolve to a StageRewardData gives null.
			StageRewardData reward = Get(id) as StageRewardData;
			
			if(reward != null)
			{
				return groups[reward.Group];
			}
			return null;
		}
	}
}
