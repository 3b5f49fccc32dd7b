using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Player
{
    // The host's prefab data: the widget events that the missing prefabs wired to a script's method
    // in the editor (no code sets them). Each entry: script type, child path under the script's
    // object, event (click: UIButton.onClick, change: UIToggle/UISlider/UIInput.onChange,
    // submit: UIInput.onSubmit; group: the UIToggle's radio group, its number in the last column),
    // method of the script.
    public static class Prefabs
    {
        public static readonly string[][] Wiring =
        {
            new[] { "NotifyBox", "MainContainer/BtnCommit", "click", "BtnCommitClick" },
            new[] { "ConfirmBox", "MainContainer/BtnCommit", "click", "BtnCommitClick" },
            new[] { "ConfirmBox", "MainContainer/BtnCancel", "click", "BtnCancelClick" },
            // the friend request box (agree / refuse)
            new[] { "ConfirmFriendBox", "MainContainer/BtnCommit", "click", "BtnCommitClick" },
            new[] { "ConfirmFriendBox", "MainContainer/BtnCancel", "click", "BtnCancelClick" },
            // the chat window's message list had its vertical scroll bar (scrollbar: scroll view, bar)
            new[] { "ChatContainer", "MainContainer/ScrollView", "scrollbar", "MainContainer/ScrollBar" },
            // the card book's country tabs and its "show all" check box
            new[] { "CardBookPanel", "ToggleCountry/Toggle1", "toggle", "OnToggleCountryChange" },
            new[] { "CardBookPanel", "ToggleCountry/Toggle2", "toggle", "OnToggleCountryChange" },
            new[] { "CardBookPanel", "ToggleCountry/Toggle3", "toggle", "OnToggleCountryChange" },
            new[] { "CardBookPanel", "ToggleCountry/Toggle4", "toggle", "OnToggleCountryChange" },
            new[] { "CardBookPanel", "ToggleCountry/Toggle5", "toggle", "OnToggleCountryChange" },
            new[] { "CardBookPanel", "CardSetPanel/CheckBox/ShowAll", "toggle", "OnToggleShowAll" },
            // the recast panel's compose and decompose buttons
            new[] { "CardRecastContainer", "MainContainer/AnchorCenter/Controller/RecastPanel/Compose", "click", "ComposeCard" },
            new[] { "CardRecastContainer", "MainContainer/AnchorCenter/Controller/RecastPanel/Decompose", "click", "DecomposeCard" },
            // the Home screen's system menu and its setting panel
            new[] { "SystemPanel", "MainContainer/Menu/Grid/ButtonSetting", "click", "onButtonSettingClick" },
            new[] { "SystemPanel", "MainContainer/Menu/Grid/ButtonRule", "click", "onButtonRuleClick" },
            new[] { "SystemPanel", "MainContainer/Menu/Grid/ButtonNotice", "click", "onButtonNoticeClick" },
            new[] { "SystemPanel", "MainContainer/Menu/Grid/ButtonEmail", "click", "onButtonEmailClick" },
            new[] { "SystemPanel", "MainContainer/Menu/Grid/ButtonAccount", "click", "onButtonAccountClick" },
            new[] { "SystemPanel", "MainContainer/Menu/Grid/ButtonPackage", "click", "onButtonPackageClick" },
            new[] { "SettingPanel", "MainPanel/Music/Slider", "slider", "OnMusicVolumeChange" },
            // the mine panels' radio toggles (group: the toggle group the code asks for) and what
            // a change runs: gold or iron (16), hours (17), a mine's speed-up (18), all mines' (19)
            new[] { "ExtractTreasurePanel", "MainContainer/TypeArea/Grid/Type_1", "group", "16" },
            new[] { "ExtractTreasurePanel", "MainContainer/TypeArea/Grid/Type_2", "group", "16" },
            new[] { "ExtractTreasurePanel", "MainContainer/TimeArea/Grid/Time_1", "group", "17" },
            new[] { "ExtractTreasurePanel", "MainContainer/TimeArea/Grid/Time_2", "group", "17" },
            new[] { "ExtractTreasurePanel", "MainContainer/TimeArea/Grid/Time_3", "group", "17" },
            new[] { "ExtractTreasurePanel", "MainContainer/TypeArea/Grid/Type_1", "toggle", "ToggleChangeTimeWithMineMode" },
            new[] { "ExtractTreasurePanel", "MainContainer/TypeArea/Grid/Type_2", "toggle", "ToggleChangeTimeWithMineMode" },
            new[] { "ExtractTreasurePanel", "MainContainer/TypeArea/Grid/Type_1", "toggle", "ToggleMineModeChange" },
            new[] { "ExtractTreasurePanel", "MainContainer/TypeArea/Grid/Type_2", "toggle", "ToggleMineModeChange" },
            new[] { "ExtractTreasurePanel", "MainContainer/TimeArea/Grid/Time_1", "toggle", "ToggleMineModeChange" },
            new[] { "ExtractTreasurePanel", "MainContainer/TimeArea/Grid/Time_2", "toggle", "ToggleMineModeChange" },
            new[] { "ExtractTreasurePanel", "MainContainer/TimeArea/Grid/Time_3", "toggle", "ToggleMineModeChange" },
            new[] { "ExtractSpeedUpPanel", "MainContainer/TypeArea/Grid/Type_1", "group", "18" },
            new[] { "ExtractSpeedUpPanel", "MainContainer/TypeArea/Grid/Type_2", "group", "18" },
            new[] { "OneKeyExtractSpeedUpPanel", "MainContainer/TypeArea/Grid/Type_1", "group", "19" },
            new[] { "OneKeyExtractSpeedUpPanel", "MainContainer/TypeArea/Grid/Type_2", "group", "19" },
            new[] { "OneKeyExtractSpeedUpPanel", "MainContainer/TypeArea/Grid/Type_1", "toggle", "OnToggleChange" },
            new[] { "OneKeyExtractSpeedUpPanel", "MainContainer/TypeArea/Grid/Type_2", "toggle", "OnToggleChange" },
        };

        // Scripts a prefab held besides the one named like it: prefab name -> script.
        public static readonly string[][] Scripts =
        {
            new[] { "OnlineReward", "OnlineRewardClone" },
            new[] { "Gm_Console", "GmCmdInput" },
            // the battle's VS panel: its logo (animation events of the logo's clips), and the top
            // panel the VS panel sits in (BattleAniMain destroys it when the fight starts)
            new[] { "VSLogo", "BattleVsLogo" },
            new[] { "Battle_VS_Panel", "UITopPanel" },
        };

        // The content the missing scenes and prefabs held that code reaches without naming it (the n-th
        // child, every toggle under an object...): scene or prefab name, or the name of a script on it;
        // child path; component type added there (children are made in this order); then the values the
        // prefab gave that component's fields or properties, each "member=value" (an object or component
        // the field points at: its path under that object, or "/Root/path" from a scene root).
        public static readonly string[][] Contents =
        {
            new[] { "RewardInfoContainer", "Toggles/Signin", "UIToggle" },
            new[] { "RewardInfoContainer", "Toggles/VipSignin", "UIToggle" },
            new[] { "RewardInfoContainer", "Toggles/MonthCardSignin", "UIToggle" },
            // the race fields to pick (RaceSelectFieldPanel wires every child of its grid)
            new[] { "Race_Select_Field_Panel", "MainContainer/ScrollView/Grid/Field_1", "UIButton" },
            new[] { "Race_Select_Field_Panel", "MainContainer/ScrollView/Grid/Field_2", "UIButton" },
            new[] { "Race_Select_Field_Panel", "MainContainer/ScrollView/Grid/Field_3", "UIButton" },
            // the fame hall's rows of the famous (FameMain fills its grid's children in order)
            new[] { "FameMain", "ScrollView/Grid/Fame_Item01", "FameItem" },
            new[] { "FameMain", "ScrollView/Grid/Fame_Item02", "FameItem" },
            new[] { "FameMain", "ScrollView/Grid/Fame_Item03", "FameItem" },
            new[] { "FameMain", "ScrollView/Grid/Fame_Item04", "FameItem" },
            new[] { "FameMain", "ScrollView/Grid/Fame_Item05", "FameItem" },
            new[] { "FameMain", "ScrollView/Grid/Fame_Item06", "FameItem" },
            new[] { "FameMain", "ScrollView/Grid/Fame_Item07", "FameItem" },
            new[] { "FameMain", "ScrollView/Grid/Fame_Item08", "FameItem" },
            new[] { "FameMain", "ScrollView/Grid/Fame_Item09", "FameItem" },
            new[] { "FameMain", "ScrollView/Grid/Fame_Item10", "FameItem" },
            // the league sponsor panel's start-hour and entry-fee lists (grids the panel's fields point at)
            new[] { "SponsorMatchPanel", "selectTime/Grid", "UIGrid" },
            new[] { "SponsorMatchPanel", "selectRegistrationFee/Grid", "UIGrid" },
            new[] { "SponsorMatchPanel", "", "SponsorMatchPanel", "selectTimeGrid=selectTime/Grid", "selectRegistrationFeeGrid=selectRegistrationFee/Grid" },
            // the league rewards to pick from (a label per row, its button the first child)
            new[] { "SelectMoneyRewardPanel", "MainContainer/Grid", "UIGrid" },
            new[] { "SelectMoneyRewardPanel", "MainContainer/Grid/Reward_1", "UILabel" },
            new[] { "SelectMoneyRewardPanel", "MainContainer/Grid/Reward_1/Button", "UIButton" },
            new[] { "SelectMoneyRewardPanel", "MainContainer/Grid/Reward_2", "UILabel" },
            new[] { "SelectMoneyRewardPanel", "MainContainer/Grid/Reward_2/Button", "UIButton" },
            new[] { "SelectMoneyRewardPanel", "MainContainer/Grid/Reward_3", "UILabel" },
            new[] { "SelectMoneyRewardPanel", "MainContainer/Grid/Reward_3/Button", "UIButton" },
            new[] { "SelectMoneyRewardPanel", "", "SelectMoneyRewardPanel", "mGrid=MainContainer/Grid" },
            // the bubble hint's arrows (BubbleHint.SetPivot lists the sprites under its bottom or top frame)
            new[] { "Bubble_Hint", "MainContainer/Bottom/ArrowBottomLeft", "UISprite" },
            new[] { "Bubble_Hint", "MainContainer/Bottom/ArrowBottomRight", "UISprite" },
            new[] { "Bubble_Hint", "MainContainer/Top/ArrowTopLeft", "UISprite" },
            new[] { "Bubble_Hint", "MainContainer/Top/ArrowTopRight", "UISprite" },
            // the guided step hint's arrows (ArrowHint keeps the sprites named arrow_hint)
            new[] { "Arrow_Hint", "MainContainer/ArrowTop", "UISprite", "spriteName=arrow_hint" },
            new[] { "Arrow_Hint", "MainContainer/ArrowTopLeft", "UISprite", "spriteName=arrow_hint" },
            new[] { "Arrow_Hint", "MainContainer/ArrowTopRight", "UISprite", "spriteName=arrow_hint" },
            new[] { "Arrow_Hint", "MainContainer/ArrowBottom", "UISprite", "spriteName=arrow_hint" },
            new[] { "Arrow_Hint", "MainContainer/ArrowBottomLeft", "UISprite", "spriteName=arrow_hint" },
            new[] { "Arrow_Hint", "MainContainer/ArrowBottomRight", "UISprite", "spriteName=arrow_hint" },
            // the Home buttons the guided steps point at are tapped on their colliders (BootcampStep.Execute)
            new[] { "MainContainer", "MiddleContainer/ButtonQuest", "BoxCollider2D" },
            new[] { "MainContainer", "FloatContainer/ButtonActivity", "BoxCollider2D" },
            new[] { "MainContainer", "FloatContainer/ButtonRecruit", "BoxCollider2D" },
            new[] { "MainContainer", "FloatContainer/ButtonAchievement", "BoxCollider2D" },
        };

        // The tags the missing scenes' objects had (GameObject.FindGameObjectsWithTag): scene or prefab
        // name, or the name of a script on it; child path; tag. The guided steps find their targets so.
        public static readonly string[][] Tags =
        {
            new[] { "MainContainer", "MiddleContainer/ButtonQuest", "Guide.Quest" },
            new[] { "MainContainer", "FloatContainer/ButtonActivity", "Guide.Activity" },
            new[] { "MainContainer", "FloatContainer/ButtonRecruit", "Guide.Recruit" },
            new[] { "MainContainer", "FloatContainer/ButtonAchievement", "Guide.Achievement" },
        };

        // EngineHost.PlaceholderContent: adds the Contents of a new scene root or prefab instance.
        public static void Build(GameObject go, string name)
        {
            foreach (string[] c in Contents)
            {
                Type script = game.GetType(c[0]);
                if (c[0] == name || (script != null && go.GetComponents(script).Length > 0))
                {
                    Type t = game.GetType(c[2]) ?? typeof(UIWidget).Assembly.GetType(c[2]) ?? typeof(Transform).Assembly.GetType("UnityEngine." + c[2]);
                    GameObject child = go.transform.Find(c[1]).gameObject;
                    if (t != null && child.GetComponents(t).Length == 0)
                    {
                        child.AddComponent(t);
                    }
                    for (int i = 3; i < c.Length; i++)
                    {
                        Set(child.GetComponent(t), c[i]);
                    }
                }
            }
            foreach (string[] c in Tags)
            {
                Type script = game.GetType(c[0]);
                if (c[0] == name || (script != null && go.GetComponents(script).Length > 0))
                {
                    go.transform.Find(c[1]).gameObject.tag = c[2];
                }
            }
        }

        private static void Set(Component target, string value)
        {
            string member = value.Substring(0, value.IndexOf('='));
            string text = value.Substring(member.Length + 1);
            Type type = target.GetType();
            FieldInfo field = type.GetField(member);
            PropertyInfo property = field == null ? type.GetProperty(member) : null;
            Type valueType = field != null ? field.FieldType : property.PropertyType;
            // a field that points at an object of the prefab: the value is its path under the component's object
            // ("/Root/path": an object of another root of the scene)
            Transform at = text.StartsWith("/") ? Root(text.Substring(1)) : target.transform.Find(text);
            object v = valueType == typeof(GameObject) ? at.gameObject
                : typeof(Component).IsAssignableFrom(valueType) ? at.GetComponent(valueType)
                : valueType.IsEnum ? Enum.Parse(valueType, text) : Convert.ChangeType(text, valueType, System.Globalization.CultureInfo.InvariantCulture);
            if (field != null)
            {
                field.SetValue(target, v);
            }
            else
            {
                property.SetValue(target, v);
            }
        }

        // The object at a path from a scene root (roots not yet active included).
        private static Transform Root(string path)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            foreach (GameObject root in EngineHost.AllObjects)
            {
                if (root != null && root.transform.parent == null && root.name == parts[0])
                {
                    return parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
                }
            }
            return null;
        }

        private static readonly Assembly game = typeof(LoaderMain).Assembly;
        private static readonly HashSet<MonoBehaviour> wired = new HashSet<MonoBehaviour>();

        // Wires the events of every script in the scene that was not wired yet.
        public static void Wire()
        {
            AddScripts();
            wired.RemoveWhere(b => b == null);
            foreach (string[] w in Wiring)
            {
                Type t = game.GetType(w[0]);
                if (t == null)
                {
                    continue;
                }
                foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(t))
                {
                    MonoBehaviour script = (MonoBehaviour)o;
                    if (script.GetType() != t || wired.Contains(script))
                    {
                        continue;
                    }
                    foreach (string[] e in Wiring)
                    {
                        if (e[0] == w[0])
                        {
                            Hook(script, e[1], e[2], e[3]);
                        }
                    }
                    wired.Add(script);
                }
            }
        }

        private static void AddScripts()
        {
            foreach (GameObject go in new List<GameObject>(EngineHost.AllObjects))
            {
                if (go == null)
                {
                    continue;
                }
                foreach (string[] s in Scripts)
                {
                    Type t = game.GetType(s[1]);
                    if (t != null && (go.name == s[0] || go.name == s[0] + "(Clone)")
                        && !Array.Exists(go.GetComponents<Component>(), c => t.IsInstanceOfType(c)))
                    {
                        go.AddComponent(t);
                    }
                }
            }
        }

        private static void Hook(MonoBehaviour script, string path, string kind, string method)
        {
            Transform child = script.transform.Find(path);
            if (child == null)
            {
                return;
            }
            if (kind == "scrollbar")
            {
                child.GetComponent<UIScrollView>().verticalScrollBar = script.transform.Find(method).GetComponent<UIScrollBar>();
                return;
            }
            if (kind == "group")
            {
                child.GetComponent<UIToggle>().group = int.Parse(method);
                return;
            }
            EventDelegate call = new EventDelegate(script, method);
            if (kind == "click")
            {
                EventDelegate.Add(child.GetComponent<UIButton>().onClick, call);
            }
            else if (kind == "submit")
            {
                EventDelegate.Add(child.GetComponent<UIInput>().onSubmit, call);
            }
            else if (kind == "toggle")
            {
                EventDelegate.Add(child.GetComponent<UIToggle>().onChange, call);
            }
            else if (kind == "slider")
            {
                EventDelegate.Add(child.GetComponent<UISlider>().onChange, call);
            }
        }
    }
}
