/*
 * Lists the drill grounds of four countries and opens the difficulty picker for one that is open
 * today, or else shows a hint listing its open days. Each grid child's name selects a cron
 * schedule id, a name text id and a country number. The schedule's comma-separated Wday list is
 * compared with the day of week of the server date. GetCountryNameById gives the same names by
 * country number for other panels.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrillGroundPanel : MonoBehaviour {
	public UIGrid mGrid;
    private static Dictionary<string,int> ok;

    public static DrillGroundPanel Instance
    {
        get
        {
            DrillGroundPanel instance=FindObjectOfType<DrillGroundPanel>();
            if(instance==null)
            {
                instance=Create();
            }
            return instance;
        }
    }

    static DrillGroundPanel Create()
    {
        GameObject root=FindObjectOfType<DrillMain>().gameObject;
        GameObject prefab=Resources.Load<GameObject>("Prefabs/UI/Drill/Drill_Ground_Panel");
        GameObject container=NGUITools.AddChild(root.gameObject,prefab);
        return NGUITools.AddMissingComponent<DrillGroundPanel>(container); 
    }


    public void Hide() {
        Transform container=transform.FindChild("MainContainer");
        PopupScale.ScaleDownAndDestory(container.gameObject,gameObject);
    } 

	void Awake () {

        // Every grid child gets the same handler, and the child's name tells the countries apart.
        foreach(Transform grid in mGrid.GetChildList()){
            UIEventListener.Get(grid.gameObject).onClick = OnCountryClick;
        }
	}
	
	public void UpdateView (){
    }

    void OnCountryClick(GameObject go){
        int id = 0;
        int pid = 0;
        int mCountry = 0;
        // Names map to cron ids 8 to 11 and countries 1 to 4; any other name leaves all three
        // values at 0.
        switch (go.name)
        {
            case "Shu":
                id = 9;
                pid = 10013;
                mCountry = 2;
                break;
            case "Wei":
                id = 8;
                pid = 10014;
                mCountry = 1;
                break;
            case "Wu":
                id = 10;
                pid = 10015;
                mCountry = 3;
                break;
            case "Qun":
                id = 11;
                pid = 10016;
                mCountry = 4;
                break;
        }
        GameConfig.CronData data = GameConfig.Prop.propCron.Get(id);
        if(data == null){
            return;
        }
        string[] day = data.Wday.Split(',');
        
        // The cron id, not the country number, is passed here, since CheckDrillOpen uses its
        // argument as the propCron key.
        if (CheckDrillOpen(id))
        {
            
            DrillChooseDifficultyPanel panel = DrillChooseDifficultyPanel.Instance;
            panel.UpdateView(mCountry);
        }
        else
        {
            string weekDay = string.Empty;
            // Builds the open-days text. Entry 0 gets text 15104 and the others their
            // ChineseNumber. The last entry uses format 15105 and earlier ones 15106, so "1,3,0"
            // yields two 15106 pieces followed by one 15105.
            for (int i = 0; i < day.Length; i++)
            {
                int day0 = int.Parse(day[i]);
                string day1 = day0 == 0 ? GameConfig.Prop.GetText(15104) : GameConfig.Prop.ChineseNumber(day0);
                if(i == day.Length - 1){
                    weekDay += GameConfig.Prop.GetText(15105, day1);
                }else{
                    weekDay += GameConfig.Prop.GetText(15106, day1);
                }
            }
            HintContainer.Create(GameConfig.Prop.GetText(15101, GameConfig.Prop.GetText(pid), weekDay));
        }
        day = null;
    }

    public static bool CheckDrillOpen(int country){
        // check the Drill is open or not
        int day0 = System.Convert.ToInt32(GApplication.ServerDateTime.DayOfWeek);
        GameConfig.CronData dayData = GameConfig.Prop.propCron.Get(country);
        string[] day = dayData.Wday.Split(',');
        bool flag = false;
        for (int i = 0; i < day.Length; i++)
        {
            if (day0 == int.Parse(day[i]))
            {
                flag = true;
            }
        }
        day = null;
        return flag;
    }

    public static string GetCountryNameById(int country){
        // Country numbers use the same text ids as OnCountryClick's pid (1 to 10014, 2 to 10013, 3
        // to 10015, 4 to 10016); any other number gives an empty string.
        if(country == 1){
           return GameConfig.Prop.GetText(10014);
        }else if(country == 2){
           return GameConfig.Prop.GetText(10013); 
        }else if(country == 3){
            
           return GameConfig.Prop.GetText(10015);  
        }else if(country == 4){    
            
           return GameConfig.Prop.GetText(10016); 
        }
        return string.Empty;
    }
}
