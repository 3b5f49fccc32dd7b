/*
 * Defines card configuration records and the display logic built on them. CardData holds base
 * stats in Args and per-phase skill id lists in Skills. Its art, voice and background properties
 * look up the portrait table on every read. Its skill text methods fetch each skill's comment from
 * the skill table, color it by card style and join the phases into one string. GetSkillText caches
 * that string together with a keyword set filled through PropKeyword.FindKeyword, so both reflect
 * the skill table as it stood at the first call.
 */
using LitJson;
using System.Collections.Generic;

namespace GameConfig
{
    public class CardDataArgs
    {
        public int Cid { get; set; }          //半身像
        public int Color { get; set; }        //卡牌特效颜色
        public int Mode { get; set; }         // 模型标识
        public int Country { get; set; }    // 国家
        public int Sex { get; set; }          //性别
        public int Title { get; set; }        //称号
        public int Hp { get; set; }          //血量
        public int Ctype { get; set; }        //类型
        public int Cost { get; set; }         //格子消耗
        public int Attr { get; set; }         //攻击属性
        public int Support { get; set; }      //借将
        public int Atk { get; set; }         //攻击   
        public int Def { get; set; }         //防御
    }

    /// <summary>
    /// Each array holds skill ids for one phase. The phase's type index used by GetSkillWord is
    /// Ready 0, PreFight 1, Fight 2, Win 3 and Dead 4.
    /// </summary>
    public class CardDataSkills
    {
        public int[] Ready { get; set; }        //pve开场前 技能
        public int[] PreFight { get; set; }         //战斗开始前 技能
        public int[] Fight { get; set; }          //战斗中 技能
        public int[] Win { get; set; }          //战斗胜利后技能
        public int[] Dead { get; set; }          //战斗死亡后技能
    }

    public class CardData
    {
        public int Id { get; set; }
        public int Count { get; set; }
        public int Hide { get; set; }
        public string Name { get; set; }
        public CardDataArgs Args { get; set; }
        public CardDataSkills Skills { get; set; }
        /// <summary>
        /// Filled as a side effect of the first GetSkillText call, and stays null until then.
        /// </summary>
        public HashSet<int> keywords;
        /// <summary>
        /// Cache for GetSkillText, where null means not yet built. An empty string is a valid
        /// cached result, for example when Skills is null.
        /// </summary>
        public string skillText;
        public int GetTips { get; set; }
        public int Compensate { get; set; } //补偿
        public int Art { get; set; }
        public int Background { get; set; }
        /// <summary>
        /// Art is a portrait id, not a path. Each read looks the portrait record up again, so the
        /// result follows the portrait table as currently loaded.
        /// </summary>
        public string ArtPath
        {
            get
            {
                return Prop.propPortrait.Get(this.Art).Art;
            }
        }

        public string NoiseTexPath
        {
            get
            {
                return Prop.propPortrait.Get(this.Art).NoiseTex;
            }
        }

        public string BackgroundPath
        {
            get
            {
                // A Background of 0 or less means no background, so the empty string is returned
                // without touching the portrait table.
                if(this.Background > 0)
                    return Prop.propPortrait.Get(this.Background).Art;
                else
                    return string.Empty;
            }
        }

        public PortraitDataUVRect UVRect
        {
            get
            {
                return Prop.propPortrait.Get(this.Art).UVRect;
            }
        }

        public string VoiceEnter
        {
            get
            {
                return Prop.propPortrait.Get(this.Art).VoiceEnter;
            }
        }

        public string VoiceDie
        {
            get
            {
                return Prop.propPortrait.Get(this.Art).VoiceDie;
            }
        }

        public int resType { get; set; }
        public int compose { get; set; }
        public int composeCostCoin { get; set; }
        public int decompose { get; set; }
        public int decomposeCostCoin { get; set; }
        public int decomposeToPiece { get; set; }
        /// <summary>
        /// Wraps Name in bracket color markup when Args.Color is positive and the color table has a
        /// non-empty entry for it. For example, if ColorNumber[3] were X, Name A would become
        /// [X]A[-], where [-] ends the color. Otherwise Name is returned unchanged.
        /// </summary>
        public string ColoredName
        {
            get
            {
                string name = this.Name;
                int colorIndex = Args.Color;
                if(colorIndex > 0 && !string.IsNullOrEmpty(DefineValue.ColorNumber[colorIndex]))
                {
                    name = string.Format("[{0}]{1}[-]", DefineValue.ColorNumber[colorIndex], name);
                }
                return name;
            }
        }

        public int GetBattleSlot()
        {
            switch(Args.Ctype)
            {
            case 1: //战士
                return 2;
            case 2: //射手
                return 4;
            case 3: //法师
                return 3;
            default:
                return 0;
            }
        }

        /// <summary>
        /// The style drives presentation in this class: 0 selects the hero skill colors in
        /// GetSkillWord, and 1 selects RGBA4444 art in LoadArt. An unknown type is logged and
        /// returns -1, which gets the non-hero colors and the ETC art format.
        /// </summary>
        public int GetCardStyle()
        {
            switch(Args.Ctype)
            {
            case 1: //战士
                return 0;
            case 2: //射手
                return 2;
            case 3: //法师
                return 1;
            default:
                GLog.Log(string.Format("Args.Ctype:{0}", Args.Ctype));
                return -1;
            }
        }

        /// <summary>
        /// Finds which phase list holds skillId and renders only that skill with that phase's type.
        /// Lists are checked in the order Ready, Fight, PreFight, Win, Dead, so an id present in
        /// both Fight and PreFight renders as Fight. An id in no list, or a card with no Skills,
        /// yields the empty string, and no keywords are collected.
        /// </summary>
        public string GetSkillWord(int skillId)
        {
            CardDataSkills skill = this.Skills;
            if(skill != null)
            {
                if(skill.Ready != null && new List<int>(skill.Ready).Contains(skillId))
                {
                    return this.GetSkillWord(0, new int[] { skillId }, null);
                }
                else if(skill.Fight != null && new List<int>(skill.Fight).Contains(skillId))
                {
                    return this.GetSkillWord(2, new int[] { skillId }, null);
                }
                else if(skill.PreFight != null && new List<int>(skill.PreFight).Contains(skillId))
                {
                    return this.GetSkillWord(1, new int[] { skillId }, null);
                }
                else if(skill.Win != null && new List<int>(skill.Win).Contains(skillId))
                {
                    return this.GetSkillWord(3, new int[] { skillId }, null);
                }
                else if(skill.Dead != null && new List<int>(skill.Dead).Contains(skillId))
                {
                    return this.GetSkillWord(4, new int[] { skillId }, null);
                }
            }
            return string.Empty;
        }

        public string GetSkillWord(int type, int[] list, HashSet<int> keywords = null)
        {
            string skill = string.Empty;
            bool flag = true;
            PropSkill reader = Prop.propSkill;
            // Separator placed before every rendered skill except the first, indexed by type:
            // Ready skills are joined by a space and every other phase by a newline. A type
            // outside 0 to 4 fails only once a second skill is rendered.
            string[] array = { " ", "\n", "\n", "\n", "\n" };
            for(int i = 0; i < list.Length; i++)
            {
                int key = list[i];
                SkillData data = reader.Get(key);
                // Skills missing from the skill table, or without a Comment, are skipped and do
                // not add a separator. With type 2 and list {a, b, c} where b has no comment, the
                // result is a's text, a newline, then c's text.
                if(data != null && data.Comment != null)
                {
                    if(!flag)
                    {
                        skill += array[type];
                    }
                    if(GetCardStyle() == 0)
                        skill += ColorHeroSkillComment(data.Comment);
                    else
                        skill += ColorSkillComment(data.Comment);
                    flag = false;
                    if(keywords != null)
                    {
                        PropKeyword.FindKeyword(data.Comment, ref keywords);
                    }
                }
            }
            return skill;
        }

        public string GetSkillText()
        {
            // Built once: later calls return the cached string even if Skills or the skill table
            // change.
            if(this.skillText == null)
            {
                // flag stays true until some phase produces text, and decides whether the next
                // non-empty phase needs a newline in front.
                bool flag = true;
                string text = string.Empty;
                CardDataSkills skills = this.Skills;
                // True only when this call creates keywords. That is the only case where skill
                // comments are scanned for keyword ids, so a set assigned before the first call is
                // never filled.
                bool flag2 = false;
                if(this.keywords == null)
                {
                    this.keywords = new HashSet<int>();
                    flag2 = true;
                }
                if(skills != null)
                {
                    if(skills.Ready != null)
                    {
                        string skillWord;
                        if(flag2)
                        {
                            skillWord = this.GetSkillWord(0, skills.Ready, this.keywords);
                        }
                        else
                        {
                            skillWord = this.GetSkillWord(0, skills.Ready, null);
                        }
                        if(skillWord.Length > 0)
                        {
                            // The Ready section always ends with a space and is never preceded by
                            // a newline. With Ready text r, Fight text f and nothing else, the
                            // result is r, a space, a newline, f, then [-].
                            text = string.Format("{0}{1} ", text, skillWord);
                            flag = false;
                        }
                    }
                    if(skills.PreFight != null)
                    {
                        string skillWord2;
                        if(flag2)
                        {
                            skillWord2 = this.GetSkillWord(1, skills.PreFight, this.keywords);
                        }
                        else
                        {
                            skillWord2 = this.GetSkillWord(1, skills.PreFight, null);
                        }
                        if(skillWord2.Length > 0)
                        {
                            if(!flag)
                            {
                                text += "\n";
                            }
                            text = string.Format("{0}{1}", text, skillWord2);
                            flag = false;
                        }
                    }
                    if(skills.Fight != null)
                    {
                        string skillWord3;
                        if(flag2)
                        {
                            skillWord3 = this.GetSkillWord(2, skills.Fight, this.keywords);
                        }
                        else
                        {
                            skillWord3 = this.GetSkillWord(2, skills.Fight, null);
                        }
                        if(skillWord3.Length > 0)
                        {
                            if(!flag)
                            {
                                text += "\n";
                            }
                            text = string.Format("{0}{1}", text, skillWord3);
                            flag = false;
                        }
                    }
                    if(skills.Win != null)
                    {
                        string skillWord4;
                        if(flag2)
                        {
                            skillWord4 = this.GetSkillWord(3, skills.Win, this.keywords);
                        }
                        else
                        {
                            skillWord4 = this.GetSkillWord(3, skills.Win, null);
                        }
                        if(skillWord4.Length > 0)
                        {
                            if(!flag)
                            {
                                text += "\n";
                            }
                            text = string.Format("{0}{1}", text, skillWord4);
                            flag = false;
                        }
                    }
                    if(skills.Dead != null)
                    {
                        string skillWord5;
                        if(flag2)
                        {
                            skillWord5 = this.GetSkillWord(4, skills.Dead, this.keywords);
                        }
                        else
                        {
                            skillWord5 = this.GetSkillWord(4, skills.Dead, null);
                        }
                        if(skillWord5.Length > 0)
                        {
                            if(!flag)
                            {
                                text += "\n";
                            }
                            text = string.Format("{0}{1}", text, skillWord5);
                            flag = false;
                        }
                    }
                    // The closing [-] is appended whenever Skills is non-null, even if no phase
                    // produced text, so such a card caches just [-].
                    text += "[-]";
                }
                this.skillText = text;
            }
            return this.skillText;
        }

        /// <summary>
        /// Runs two ColorString passes, '$' first and then '&lt;', with the second pass working on
        /// the output of the first. The hero variant below does the same with different color
        /// codes; GetSkillWord picks it only when GetCardStyle returns 0.
        /// </summary>
        private static string ColorSkillComment(string comment)
        {
            string result = GalaxyUtility.StrUtility.ColorString(comment, '$', "[9900CC]");
            result = GalaxyUtility.StrUtility.ColorString(result, '<', "[0000FF]");
            return result;
        }

        private static string ColorHeroSkillComment(string comment)
        {
            string result = GalaxyUtility.StrUtility.ColorString(comment, '$', "[CC66FF]");
            result = GalaxyUtility.StrUtility.ColorString(result, '<', "[55CFFF]");
            return result;
        }

        public bool IsHide()
        {
            int num = Hide;
            return num > 0;
        }

        /// <summary>
        /// Groups card colors: 1 and 2 belong to 2, 3 and 4 each to themselves, and 5 and 6 to 5. A
        /// card with Color 6 returns true for belongColor(5) and false for belongColor(6), and
        /// colors outside 1 to 6 match nothing.
        /// </summary>
        public bool belongColor(int color)
        {
            int num = Args.Color;
            switch(num)
            {
            case 1:
                return color == 2;
            case 2:
                return color == 2;
            case 3:
                return color == num;
            case 4:
                return color == num;
            case 5:
                return color == 5;
            case 6:
                return color == 5;
            default:
                return false;
            }
        }

        /// <summary>
        /// False for Color 0 or less and for Color 1; any color from 2 up is shown.
        /// </summary>
        public bool ShowColor()
        {
            int num = Args.Color;
            return num > 0 && num != 1;
        }

        public UnityEngine.Texture LoadArt()
        {
            string artPath = ArtPath;
            return LoadArt(artPath);
        }

        /// <summary>
        /// Style-1 cards load as RGBA4444, which keeps an alpha channel. Every other style,
        /// including the -1 of an unknown type, uses ETC_RGB4, which has none.
        /// </summary>
        public UnityEngine.Texture LoadArt(string artPath)
        {
            int cardStyle = GetCardStyle();
            UnityEngine.TextureFormat format = UnityEngine.TextureFormat.ETC_RGB4;
            if(cardStyle == 1)
            {
                format = UnityEngine.TextureFormat.RGBA4444;
            }
            return GApplication.LoadResourceTexture(artPath, format);
        }

        /// <summary>
        /// A card id packs material and base id as material times 10000 plus base. For example,
        /// 30123 gives base 123 here and material 3 from GetCardMaterial. Any negative id maps to
        /// the fixed base 9001.
        /// </summary>
        public static int GetCardBaseId(int id)
        {
            if(id < 0)
                return 9001;
            else
                return id % 10000;
        }

        /// <summary>
        /// Negative ids take their material from PlayerData instead of from the id. Other ids use
        /// integer division, so ids below 10000 have material 0.
        /// </summary>
        public static int GetCardMaterial(int id)
        {
            int from = 0;
            if(id < 0)
            {
                from = PlayerData.GetLeaderCardMaterial();
            }
            else
            {
                from = id / 10000;
            }
            return from;
        }
    }
}
