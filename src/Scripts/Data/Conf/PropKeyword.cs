/*
 * Loads keyword rows (an id, the keyword text and a comment) keyed by Id, and lets callers find
 * which keywords occur in a piece of text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SLua;
using LitJson;

namespace GameConfig
{
    public class KeywordData
    {
        public int Id { get; set; }
        public string Keyword { get; set; }
        public string Comment { get; set; }
    }

    public class PropKeyword : ConfigProp<KeywordData>
    {

        private const string name = "propKeyword";
        public override string GetName()
        {
            return name;
        }

        public override void Load(string jsonText)
        {
            KeywordData[] values = JsonMapper.ToObject<KeywordData[]>(jsonText);
            foreach (KeywordData item in values)
            {
                data.Add(item.Id, item);
            }
        }

        protected override void AddItem(LuaState lua)
        {
            KeywordData keyword = (KeywordData)GenerateNode(lua, typeof(KeywordData), true);
            data[keyword.Id] = keyword;
        }

        /// <summary>
        /// Scans the keyword table held in Prop.propKeyword, not this instance, and adds the Id of
        /// every keyword found as a substring of comment. The test is case-sensitive and ordinal,
        /// and the HashSet drops repeats. For example, the comment "Gains Charge." with a keyword
        /// "Charge" of id 7 adds 7.
        /// </summary>
        public static void FindKeyword(string comment, ref HashSet<int> keywords)
        {
            PropKeyword prop = Prop.propKeyword;
            foreach (DictionaryEntry entry in prop)
            {
                KeywordData data = (KeywordData)entry.Value;
                if (comment.Contains(data.Keyword))
                {
                    keywords.Add(data.Id);
                }
            }
        }
    }
}
