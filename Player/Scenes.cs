using System;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    // The host's scene data: each scene's root components (what the scene files held), and the
    // scripts that sit on children of a scene's prefabs and that nothing else adds.
    public static class Scenes
    {
        public static readonly Dictionary<string, string[]> Roots = new Dictionary<string, string[]>
        {
            { "Loader", new[] { "LoaderMain", "ServerObject" } },
            { "First", new[] { "FirstEnterGame", "CreateCharacterContainer", "UIWindowManager" } },
            { "Home", new[] { "MainContainer", "UIWindowManager", "GmRoot" } },
            { "PVE", new[] { "PVEMain", "UIWindowManager" } },
            { "PVP", new[] { "PVPMain", "UIWindowManager" } },
            { "Contest", new[] { "ContestMain", "UIWindowManager" } },
            { "CardSet", new[] { "CardSetMain", "CardSetPanel", "CardBookPanel", "UIWindowManager" } },
            { "Bag", new[] { "BagMain", "SingleCard", "CardStage", "RolledCards", "UIWindowManager" } },
            { "Shop", new[] { "ShopMain", "UIWindowManager" } },
            { "Recharge", new[] { "RechargeMain", "UIWindowManager" } },
            { "LeaderCard", new[] { "LeaderCardMain", "OwnSkillPoint", "UIWindowManager" } },
            { "Race", new[] { "RaceMain", "RaceWaitPanel", "RaceFriendInvitePanel", "UIWindowManager" } },
            { "League", new[] { "LeagueMain", "UIWindowManager" } },
            { "Fame", new[] { "FameMain", "UIWindowManager" } },
            { "Drill", new[] { "DrillMain", "UIWindowManager" } },
            { "Mine", new[] { "UIWindowManager" } },
            { "Profitter", new[] { "ProfitterMain", "UIWindowManager" } },
            { "Train", new[] { "UIWindowManager" } },
            { "Battle", new[] { "BattleField", "BattleMain", "BattleAniMain", "BlackCoverPanel", "UIWindowManager" } },
        };

        // scene -> (path of a root or of a child under it, component on it)
        public static readonly Dictionary<string, string[][]> ChildScripts = new Dictionary<string, string[][]>
        {
            // the kept root (Initializer drops it on log-out) also holds the online-gift countdown (replies
            // use it from the Loader on: CountDown.Instance), the music and the timers
            { "Loader", new[] { new[] { "ServerObject", "CountDown" }, new[] { "ServerObject", "BGMusic" }, new[] { "ServerObject", "TimerMgr" } } },
            { "First", new[] { new[] { "FirstEnterGame/ChapterPrologue", "ChapterPrologue", "UIWindowManager" } } },
            // the system menu and the online-time gift button of the Home screen; the player's title
            // (name, portrait, VIP) with the coin and ingot purses and the level bar
            { "Home", new[] { new[] { "MainContainer/SystemPanel", "SystemPanel" }, new[] { "MainContainer/TopContainer/OnlineReward", "OnlineRewards" },
                new[] { "MainContainer/TopContainer/PlayerDataTitle", "PlayerDataTitle" },
                new[] { "MainContainer/TopContainer/PlayerDataTitle/Own_Coin", "OwnCoin" },
                new[] { "MainContainer/TopContainer/PlayerDataTitle/Own_Ingot", "OwnIngot" },
                new[] { "MainContainer/TopContainer/PlayerDataTitle/Level_Title", "LevelTitle" } } },
            // the leader card list sits under the screen (it asks GetComponentInParent<LeaderCardMain>)
            { "LeaderCard", new[] { new[] { "LeaderCardMain/ToggleTable", "LeaderCardToggleTable" } } },
            // the recharge screen's VIP title (the goods wait for its count-up before a purchase)
            { "Recharge", new[] { new[] { "RechargeMain/Vip_Title", "VipTitle" } } },
            // the mine screen sits in a panel beside its mine power purse (MineContainer reads
            // parent/Power/Own_Power)
            { "Mine", new[] { new[] { "UIWindowManager/Mine/MineContainer", "MineContainer" } } },
            // the train screen sits on the scene's UI Root (the training reply finds it there)
            { "Train", new[] { new[] { "UI Root", "TrainMain" } } },
            // the battle's card animations are drawn in panels: the whole layer, and its centre
            // panel where the cards dealt and played are shown
            { "Battle", new[] { new[] { "BattleAniMain", "UIPanel" }, new[] { "BattleAniMain/AnchorCenter/CenterPanel", "UIPanel" } } },
        };

        private static readonly System.Reflection.Assembly game = typeof(LoaderMain).Assembly;

        // Types of the game assembly by name (a class still out of the build is skipped).
        public static Type[] Table(string scene)
        {
            string[] names;
            if (!Roots.TryGetValue(scene, out names))
            {
                return null;
            }
            List<Type> types = new List<Type>();
            foreach (string name in names)
            {
                Type t = game.GetType(name);
                if (t != null)
                {
                    types.Add(t);
                }
            }
            return types.ToArray();
        }

        private static readonly HashSet<(GameObject, string)> completed = new HashSet<(GameObject, string)>();

        private static UIRoot uiRoot;

        // Adds the child scripts of the loaded scene, once per scene object; every scene has its UI
        // Root (the windows and boxes are put under it).
        public static void Complete(string scene)
        {
            if (uiRoot == null)
            {
                uiRoot = NGUIHelper.GetTopRoot();
            }
            string[][] scripts;
            if (!ChildScripts.TryGetValue(scene, out scripts))
            {
                return;
            }
            foreach (string[] s in scripts)
            {
                Type t = game.GetType(s[1]) ?? typeof(UIPanel).Assembly.GetType(s[1]);
                string[] parts = s[0].Split(new[] { '/' }, 2);
                GameObject root = Host.FindRoot(parts[0]);
                if (t == null || root == null)
                {
                    continue;
                }
                if (!completed.Add((root, s[0] + ":" + s[1])))
                {
                    continue;
                }
                completed.RemoveWhere(g => g.Item1 == null);
                GameObject target = parts.Length > 1 ? root.transform.Find(parts[1]).gameObject : root;
                Component added = target.AddComponent(t);
                // on an object the code made (the UI Root) no prefab field is filled: the script's prefabs
                // (TrainMain.floatingSoulPrefab) are placeholder prefabs named after their fields
                foreach (System.Reflection.FieldInfo f in t.GetFields())
                {
                    if (f.FieldType == typeof(GameObject) && f.GetValue(added) == null)
                    {
                        f.SetValue(added, Resources.Load<GameObject>(f.Name));
                    }
                }
            }
        }
    }
}
