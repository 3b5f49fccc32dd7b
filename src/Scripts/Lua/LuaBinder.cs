using System;

// Registers the game's Lua binding classes (the Lua_*.cs files) into a Lua state,
// so Lua code can call PlayerData, ConfirmBox, NotifyBox, HintContainer and GameConfig.Loading.
public class LuaBinder
{
    // A base class is registered before the classes that derive from it (NotifyBox before ConfirmBox).
    public static Action<IntPtr>[] GetBindList()
    {
        return new Action<IntPtr>[] {
            Lua_NotifyBox.reg,
            Lua_ConfirmBox.reg,
            Lua_HintContainer.reg,
            Lua_GameConfig_Loading.reg,
            Lua_PlayerData.reg,
        };
    }

    public static void Bind(IntPtr l)
    {
        foreach (Action<IntPtr> reg in GetBindList())
        {
            reg(l);
        }
    }
}
