using System.Collections.Generic;

namespace Player
{
    // The host's clip data: the animation events the missing clips held (the methods they called,
    // which nothing in the code calls), sent to the animated object when the clip ends.
    public static class Animations
    {
        public static readonly Dictionary<string, string[]> Events = new Dictionary<string, string[]>
        {
            // the battle's VS panel: it closes over the screen, the VS logo smashes down, the panel
            // opens again and the portraits are placed (BattleVsMain, BattleVsLogo)
            { "VSPanelClose", new[] { "Close", "LogoSmash" } },
            { "VSLogoSmash", new[] { "SmashOnGround", "ShowHighlight", "OpenPanel" } },
            { "VSPanelOpen", new[] { "PlacePortrait" } },
            // the door between screens (BattleDoorPanel): closed, it loads the next screen; opened
            { "BattleDoorClose", new[] { "LoadLevel", "OnDoorClosed" } },
            { "BattleDoorOpen", new[] { "OnDoorOpened" } },
            // the bag screen's opening: the packs can be taken then (BagMain.Init)
            { "BagEnter", new[] { "Init" } },
            // the watched fight's result panel: a tap on its background leaves (BattleWatchResult.Finish)
            { "WatchResultShow", new[] { "Finish" } },
        };

        public static string[] Of(string clip)
        {
            string[] methods;
            return clip != null && Events.TryGetValue(clip, out methods) ? methods : null;
        }
    }
}
