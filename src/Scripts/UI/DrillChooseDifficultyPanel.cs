/*
 * Lets the player pick a drill difficulty for one country, showing each level's reward, the runs
 * left and an option to buy more. UpdateView(country) has to come first, because it stores the
 * country that every click handler reads and fills the difficulty buttons. Remaining runs,
 * purchases and cleared levels come from PlayerData ints that pack one decimal digit per country,
 * which GetNumByCountry decodes. Picking an allowed level opens a PrepareBox, whose OnSignIn
 * callback records the drill id and sends the sign-in request.
 */
using UnityEngine;

public class DrillChooseDifficultyPanel : MonoBehaviour {
	public UIGrid mGrid;
    public UILabel challengeText;
    public UIButton btnBuy;
    private int myCountry;

    public static DrillChooseDifficultyPanel Instance
    {
        get
        {
            DrillChooseDifficultyPanel instance=FindObjectOfType<DrillChooseDifficultyPanel>();
            if(instance==null)
            {
                instance=Create();
            }
            return instance;
        }
    }

    static DrillChooseDifficultyPanel Create()
    {
        // Creation needs a DrillMain in the scene to parent the panel; the component is added if
        // the prefab lacks it.
        GameObject root=FindObjectOfType<DrillMain>().gameObject;
        GameObject prefab=Resources.Load<GameObject>("Prefabs/UI/Drill/Drill_Choose_Difficulty_Panel");
        GameObject container=NGUITools.AddChild(root,prefab);
        return NGUITools.AddMissingComponent<DrillChooseDifficultyPanel>(container); 
    }

    public void Hide() {
        Transform container=transform.FindChild("MainContainer");
        PopupScale.ScaleDownAndDestory(container.gameObject,gameObject);
    } 

	void Awake () {
        myCountry = 0;
        UIEventListener.Get(btnBuy.gameObject).onClick = OnBuyClick;
	}
	
	public void UpdateView (int country){
        myCountry = country;
        GameConfig.PropDrill prop = GameConfig.Prop.propDrill;
        GameConfig.DrillReward reward;
        int diff = 1;
        // Buttons map to difficulties by child order, first button 1, next 2 and so on, with
        // config key country*10+difficulty; e.g. country 3's second button reads entry 32.
        foreach(Transform btn in mGrid.GetChildList()){
            reward = prop.Get(myCountry * 10 + diff).Reward;
            UIEventListener.Get(btn.gameObject).onClick = OnDifficultClick;
            if(reward.Coin != 0 || reward.SkillPoint != 0){
                MoneyReward money = btn.FindChild("Reward/Money_Reward").GetComponent<MoneyReward>();
                // A coin reward takes precedence, so a skill-point reward is shown only when the
                // coin amount is 0.
                if(reward.Coin != 0){
                    money.UpdateView(0, reward.Coin);
                }else if(reward.SkillPoint != 0){
                    money.UpdateView(7, reward.SkillPoint);
                }
            }else{
                Transform money = btn.FindChild("Reward/Money_Reward");
                NGUITools.SetActive(money.gameObject, false);
            }
            if(reward.ItemID != 0){
                RewardProp PropReward = btn.FindChild("Reward/RewardProp").GetComponent<RewardProp>();
                PropReward.UpdateItemInfo(reward.ItemID, reward.ItemCount);
            }else{
                Transform PropReward = btn.FindChild("Reward/RewardProp");
                NGUITools.SetActive(PropReward.gameObject, false);
            }
            diff ++;
        }
        UpdateViewPre();
	}

    public void UpdateViewPre(){
        int myCount = GetNumByCountry(PlayerData.TrainNum, myCountry);
        challengeText.text = GameConfig.Prop.GetText(15107, myCount);

        // The buy button appears only when no runs are left for this country.
        NGUITools.SetActive(btnBuy.gameObject, myCount <= 0);
    }

    void OnBuyClick(GameObject go){
        int alreadyBuy = GetNumByCountry(PlayerData.TrainBuy, myCountry);
        // The purchase being priced is the next one: with 2 already bought, row 3 of propAnyTime
        // gives the ingot cost, and a cost of -1 means no further purchase is offered.
        alreadyBuy ++;
        int needIngot = GameConfig.Prop.propAnyTime.Get(alreadyBuy).DrillCostIngot;
        // Both messages receive the incremented count, because alreadyBuy-- yields its value
        // before decrementing.
        if(needIngot == -1){
            // already empty
			HintContainer.Create(GameConfig.Prop.GetText(15108, alreadyBuy--));
        }else{
            if(PlayerData.Ingot < needIngot){
                HintContainer.Create(GameConfig.Prop.GetText(10009));
                return;
            }
            // show buy box
            ExpendBox.Create(GameConfig.Prop.GetText(15109, alreadyBuy--), 
                             /*type*/1, 
                             needIngot,
                             delegate {
                                 // Disabling the button before sending stops further taps on it
                                 // while the purchase request is outstanding.
                                 btnBuy.isEnabled = false;
                                 Server.Send(NetProtocol.Server.buyTrain(myCountry));
                             }
                             );
        }

    }

    void OnDifficultClick(GameObject go) {
        int count = GetNumByCountry(PlayerData.TrainNum, myCountry);
        if(count <= 0){
            // already empty
            HintContainer.Create(GameConfig.Prop.GetText(15103));
            return;
        }
        // The level comes from the second underscore-separated part of the button name; e.g. a
        // button named "Btn_4" means level 4. Names without an underscore or with a non-numeric
        // part are ignored.
        string[] diff = go.name.Split('_');
        if(diff == null || 2 > diff.Length){
            return;
        }
        int up = 0;
        if(int.TryParse(diff[1], out up)){
            count = GetNumByCountry(PlayerData.TrainLv, myCountry);
            // Only levels up to one above the cleared level can be entered: with a cleared-level
            // digit of 2, levels 1 to 3 go on and level 4 shows a hint.
            if(up > count + 1){
                HintContainer.Create(GameConfig.Prop.GetText(15102));
                return;
            }
            PrepareBox.Create( GameObject.FindObjectOfType<DrillMain>().gameObject, OnSignIn, myCountry,
                              GameConfig.Prop.GetText(15110, DrillGroundPanel.GetCountryNameById(myCountry)), myCountry * 10 + up);
        }
    }

    void OnSignIn(int cardSet, int leaderCard, params int[] args){
        Battle.Instance.SelectCardSet(cardSet);
        // args[0] is the drill id country*10+level given to PrepareBox.Create, so it is stored for
        // the battle and sent with the sign-in.
        Battle.battleDrillId = args[0];	
        // SignIn
        Server.Send(NetProtocol.Server.signIn(5, cardSet, leaderCard, args[0]));
    }

    public enum DifficultyType
    {
        Easily		= 1,
        Simple		= 2,
        Ordinary	= 3,
        Bit			= 4,
        Special		= 5,
        Drunk       = 6
    }

    public static int GetNumByCountry(int data, int country)
    {
        // Reads digit number country, counting from 1 at the units digit: with data 3021, country
        // 1 gives 1, country 2 gives 2 and country 4 gives 3. Country 0 makes the divisor
        // (int)0.1, which is 0, and throws DivideByZeroException.
        return (data / (int)Mathf.Pow(10, country - 1) ) % 10;
    }
}
