/*
 * Defines a dialog row (name, art, position, flip flag and comment text) and loads the rows keyed
 * by Id. In the JSON path a repeated Id throws; in the Lua path it overwrites the earlier row.
 */
using UnityEngine;
using SLua;
using LitJson;

namespace GameConfig
{
    public class DialogData
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Art { get; set; }
        public int Position { get; set; }
        public int Flip { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// Any positive Flip means the dialog is flipped; zero or a negative value means it is not.
        /// </summary>
        public bool NeedFlip()
        {
            return Flip > 0;
        }
    }

    public class PropDialog : ConfigProp<DialogData>
    {
        private const string name = "propDialog";

        public override string GetName()
        {
            return name;
        }

        public override void Load(string jsonText)
        {
            DialogData[] values = JsonMapper.ToObject<DialogData[]>(jsonText);
            foreach (DialogData item in values)
            {
                data.Add(item.Id, item);
            }
        }

        protected override void AddItem(LuaState lua)
        {
            DialogData Dialog = (DialogData)GenerateNode(lua, typeof(DialogData), true);
            data[Dialog.Id] = Dialog;
        }


    }
}
