using System.IO;
using SLua;
using UnityEngine;

// Loads the game's config tables: takes the Lua state (SLua.LuaState.main), registers the
// bindings (LuaBinder) and runs the data script Resources/Data (the resource patch's Data.lua
// when the patch holds one), which builds the global "Data" table and hands it to
// GameConfig.Loading.PropLoad / ParseProp.
public static class LuaDataLoader
{
    public const string DataScript = "Data";

    private static LuaState boundState = null;

    // The Lua state with the bindings registered.
    public static LuaState Lua
    {
        get
        {
            LuaState lua = LuaState.main;
            if (boundState != lua)
            {
                LuaBinder.Bind(lua.L);
                boundState = lua;
            }
            return lua;
        }
    }

    public static void Load()
    {
        string patched = GameConfig.Prop.GetPatchPath(DataScript + ".lua");
        string text = File.Exists(patched) ? File.ReadAllText(patched) : Resources.Load<TextAsset>(DataScript).text;
        Lua.doString(text, DataScript);
    }
}
