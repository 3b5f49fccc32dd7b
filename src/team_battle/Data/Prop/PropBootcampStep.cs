/*
 * Defines bootcamp step records and PropBootcampStep, which stores them keyed by Id. Each
 * BootcampStepData splits into Cond, Execute and Finish blocks, plus a Once value read through
 * IsOnce; the table itself never looks inside these blocks. Records enter through Load, which
 * parses a JSON array with LitJson, or through AddItem, which builds one record from the Lua
 * state. In both cases a later record with the same Id replaces the earlier one.
 */
namespace GameConfig
{
    public class BootcampStepDataFinish
    {
        /**************** 指引完成 条件 **********************/
        public int OnClick { get; set; }           // 点击按钮
        public int OnDrag { get; set; }            // 拉动界面
        public float OnPress { get; set; }          // 按下时间
        public string LoadedScene { get; set; }      // 场景加载完成
        public int Repeat { get; set; }            // 重复步骤
        public int Achievement { get; set; }       // 达成成就
    }

    public class BootcampStepDataExecute
    {
        public string Target { get; set; }           // Hint 执行目标按钮
        public int CardId { get; set; }
        public int ItemId { get; set; }
        public int GeniusId { get; set; }
        public int GoodsId { get; set; }
        public string Hint { get; set; }
        public int Slide { get; set; }
        public int NoCover { get; set; }
        public int NoSkip { get;set; }
    }

    public class BootcampStepDataCond
    {
        public string Scene { get; set; }            // 场景
        public int Level { get; set; }             // 等级
        public int Stage { get; set; }             // 关卡
        public int PVE { get; set; }               // PVE主线通关
        public int[] PVP { get; set; }             // PVP竞技场名次, 名次[区间] (排名为非正数时无效)
        public int LastStep { get; set; }          // 要求已完成步骤
        public int WaitScript { get; set; }        // 等待脚本完成
    }

    public class BootcampStepData
    {
        public int Id { get; set; }
        public string Desc { get; set; }
        public int Value { get; set; }
        public int Pause { get; set; }
        public int Omit { get; set; }               // 跳过编号
        public string ClassName { get; set; }

        public BootcampStepDataCond Cond { get; set; }
        public BootcampStepDataExecute Execute { get; set; }
        public BootcampStepDataFinish Finish { get; set; }

        public int Once { get; set; }

        /// <summary>
        /// Any positive Once counts as true, so 1 and 2 both give true, while 0 and negative values
        /// give false.
        /// </summary>
        public bool IsOnce
        {
            get
            {
                return Once > 0;
            }
        }
    }

    public class PropBootcampStep : ConfigProp<BootcampStepData>
    {
        private const string name = "propBootcampStep";
        public PropBootcampStep(){}

		public override string GetName()
		{
			return name;
		}

		public override void Load(string jsonText)
		{
			BootcampStepData[] dataArray = LitJson.JsonMapper.ToObject<BootcampStepData[]>(jsonText);
			foreach(BootcampStepData config in dataArray)
			{
				// Records loaded earlier under other ids remain in the table after this call.
				data[config.Id] = config;
			}
		}

		protected override void AddItem(SLua.LuaState lua)
		{
			BootcampStepData dataBootcampStep = (BootcampStepData)GenerateNode(lua, typeof(BootcampStepData), true);
			// The record is keyed by the Id it carries when GenerateNode returns.
			data[dataBootcampStep.Id] = dataBootcampStep;
		}
    }
}
