using System;
using System.Reflection;
using GameConfig;
using SLua;
using Xunit;

// The config tables the game loads from its Lua data script (Resources/Data.lua) through the
// Lua bindings, and the bindings themselves.
[Collection("Lua")]
public class DataTests
{
    public DataTests()
    {
        LuaDataLoader.Load();
    }

    static object Run(string chunk)
    {
        return LuaDataLoader.Lua.doString(chunk);
    }

    // The row keys of a table of Data
    static string[] LuaKeys(string table)
    {
        return ((string)Run("local t = {} for k in pairs(Data." + table + ") do t[#t + 1] = tostring(k) end " +
            "return table.concat(t, ',')")).Split(',');
    }

    [Fact]
    public void EveryTableLoadsTheScriptRows()
    {
        Assert.True(Prop.JobFinished >= Prop.JobCount);
        foreach (FieldInfo field in typeof(Prop).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            AbstractPropData table = field.GetValue(null) as AbstractPropData;
            MethodInfo get = field.FieldType.GetMethod("Get", new[] { typeof(int) });
            // propRecharge is not read by ParseProp: the server sends it (Client.getGoods type 2)
            if (table == null || get == null || table.GetName() == "propRecharge")
            {
                continue;
            }
            foreach (string key in LuaKeys(table.GetName()))
            {
                Assert.True(get.Invoke(table, new object[] { int.Parse(key) }) != null, table.GetName() + " " + key);
            }
        }
        Assert.Equal("Guan Yu", Prop.propCard.Get(206).Name);
        Assert.Equal(6, Prop.propCard.Get(206).Args.Color);
        Assert.Equal("Cavalry", Prop.stringTable.ArmyModeName[2]);
        Assert.Equal(6, Prop.randName.FirstName.Length);
        Assert.Equal("Cost: 3/12", Prop.GetText(10005, 3, 12));
        Assert.Equal("Wei", Prop.GetCountryName(1));
    }

    // A round or a day number is built of the numerals as they are read: the tens, ten, the units
    [Fact]
    public void NumbersAreBuiltOfTheNumeralTable()
    {
        Assert.Equal(new[] { "九", "十", "十一", "二十", "二十一" }, Array.ConvertAll(new[] { 9, 10, 11, 20, 21 }, Prop.ChineseNumber));
    }

    [Fact]
    public void MissingTableFailsWithPropNotFound()
    {
        Exception e = Assert.ThrowsAny<Exception>(() => Run(
            "local all = Data Data = {} for k, v in pairs(all) do Data[k] = v end Data.propEvent = nil " +
            "local ok, err = pcall(GameConfig.Loading.ParseProp) Data = all if not ok then error(err) end"));
        Assert.Contains("prop propEvent not found!", e.Message);
    }

    [Fact]
    public void NestedRowIsBuiltFromArraysAndSubTables()
    {
        Run("TestStage = { id = 99, name = 'Test', reward = { Coin = 5, CardID = 206 }, slotHide = { 2, 4 }, " +
            "dialog = { FightBefore = { 7, 8 } }, tactics = { Title = 'T', SelfCards = { 1, 3 } } }");
        LuaState lua = LuaDataLoader.Lua;
        LuaInterface.LuaDLL.lua_getglobal(lua.L, "TestStage");
        StageData row = (StageData)Prop.propStage.GenerateNode(lua, typeof(StageData), true);
        LuaInterface.LuaDLL.lua_pop(lua.L, 1);

        Assert.Equal(99, row.Id);
        Assert.Equal(5, row.Reward.Coin);
        Assert.Equal(206, row.Reward.CardID);
        Assert.Equal(new[] { 2, 4 }, row.SlotHide);
        Assert.Equal(new[] { 7, 8 }, row.Dialog.FightBefore);
        Assert.Equal(new[] { 1, 3 }, row.Tactics.SelfCards);
        Assert.True(row.IsSlotHide(4));
        // an array of rows: the normal shop's goods and present
        Assert.Equal(7, Prop.propGoods.Get(5).Goods[1].Id);
    }

    [Fact]
    public void PlayerDataFromLua()
    {
        PlayerData.Level = 7;
        Assert.Equal(7, Convert.ToInt32(Run("return PlayerData.Level")));
        Run("PlayerData.Coin = 1234 PlayerData.Name = 'Lu Bu'");
        Assert.Equal(1234, PlayerData.Coin);
        Assert.Equal("Lu Bu", PlayerData.Name);
    }

    [Fact]
    public void ConfirmBoxFromLuaCallsTheCommit()
    {
        UnityEngine.EngineHost.Reset();
        Run("committed = false ConfirmBox.Create('Sure?', function() committed = true end, nil, 'Yes', 'No')");
        ConfirmBox box = UnityEngine.Object.FindObjectOfType<ConfirmBox>();
        box.BtnCommitClick();
        UnityEngine.EngineHost.RunFor(2f);
        Assert.Equal(true, Run("return committed"));
    }
}
