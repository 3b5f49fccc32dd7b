/*
 * Describes purchasable recharge products and the goods each one grants, keyed by Id in
 * PropRecharge. Besides the usual JSON and Lua loads, ResetData replaces the whole table from an
 * array that is already built. GetProductList and GetByProductId map between table rows and store
 * product ids by walking every entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 充值配置
/// </summary>
namespace GameConfig
{
	public class RechargeDataExtra
	{
		public RechargeDataExtra()
		{}
		
		[CreateSetter] public int Ingot { get; set; }
		
	}
	
	public class RechargeDataGoods
	{
		public RechargeDataGoods()
		{}
		
		[CreateSetter] public int ItemID { get; set; }
		[CreateSetter] public int ItemCount { get; set; }
		[CreateSetter] public int MonthCard { get; set; }
		[CreateSetter] public int Ingot { get; set; }
		[CreateSetter] public int Coin { get; set; }
		[CreateSetter] public int VipPoint { get; set; }
	}
	
	//充值
	public class RechargeData
	{
		public RechargeData()
		{}
		
		[CreateSetter] public int Id { get; set; }
		[CreateSetter] public RechargeDataGoods[] Goods { get; set; }
		[CreateSetter] public int Cost { get; set; }
		[CreateSetter] public string Title { get; set; }
		[CreateSetter] public string ProductId { get; set; }
		[CreateSetter] public int Achievement { get; set; }
		[CreateSetter] public RechargeDataExtra Extra { get; set; }

        public bool hasPresent()
        {
            // Reads the second Goods entry, so Goods must hold at least two entries; the product
            // counts as having a present when that entry names an item with ItemID above 0.
            return Goods[1].ItemID > 0;
        }
	}
	
	public class PropRecharge: ConfigProp<RechargeData>
	{
		private const string name = "propRecharge";
		
		public override string GetName()
		{
			return name;
		}
		
		public override void Load(string jsonText)
		{
			// Add rejects a repeated Id in the JSON, while AddItem replaces an earlier row with
			// the same Id.
			RechargeData[] list = JsonMapper.ToObject<RechargeData[]>(jsonText);
			foreach(RechargeData node in list)
			{
				data.Add(node.Id, node);
			}
		}

		protected override void AddItem(SLua.LuaState lua)
		{
			RechargeData node = GenerateNode(lua, typeof(RechargeData), true) as RechargeData;
			data[node.Id] = node;
		}

        public void ResetData(RechargeData[] list)
        {
            // Clearing first means rows that are not in list disappear; a repeated Id in list
            // makes Add fail partway through.
            data.Clear();

            foreach (RechargeData node in list)
            {
                data.Add(node.Id, node);
            }
        }
		
		public string[] GetProductList()
		{
			List<string> ret = new List<string> ();
			
			// The order of the result follows the table's enumeration order and is not sorted by
			// Id.
			foreach(DictionaryEntry de in data)
			{
				RechargeData node = de.Value as RechargeData;
				ret.Add(node.ProductId);
			}
			return ret.ToArray();
		}
		
		public RechargeData GetByProductId(string id)
		{
			// Linear search using string.Equals, which is ordinal and case-sensitive; the first
			// matching row is returned, and null when none matches.
			foreach(DictionaryEntry de in data)
			{
				RechargeData node = de.Value as RechargeData;
				
				if(node.ProductId.Equals(id))
				{
					return node;
				}
			}
			
			return null;
		}
	}
}
