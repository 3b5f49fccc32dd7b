/*
 * Shows the two speed-up options for one country's mine and sends the chosen one to the server.
 * Init stores the country and fills the coin and ingot costs and rates from the mineral config row
 * for the mine's Mode, formatted through the localized "Label_378" string. On click it checks that
 * the mine is extracting, reads the selected option from toggle group 18 and checks the player's
 * coin or ingot balance. It then disables the button and sends the request. The button stays
 * disabled until EnableBtnSpeedUp(true) is called.
 */
using UnityEngine;

public class ExtractSpeedUpPanel : MonoBehaviour
{
    private UIButton btnSpeedUp;
    private UILabel labelTypePay_1;
    private UILabel labelTypePay_2;
    private UILabel labelSpeedRate_1;
    private UILabel labelSpeedRate_2;
    private int myCountry;

    private static ExtractSpeedUpPanel instance = null;
    public static ExtractSpeedUpPanel GetInstance
    {
        get
        {
            // Returns the cached panel only while it is active, without creating one. Instance
            // finds or creates a panel and recaches it.
            if (instance != null && !instance.gameObject.activeInHierarchy)
            {
                return null;
            }
            return instance;
        }
    }
    public static ExtractSpeedUpPanel Instance
    {
        get
        {
            instance = FindObjectOfType<ExtractSpeedUpPanel>();
            if (instance == null)
                instance = Create();
            return instance;
        }
    }
    private static ExtractSpeedUpPanel Create()
    {
        UIRoot uiroot = NGUIHelper.GetTopRoot();
        GameObject panel = Resources.Load<GameObject>("Prefabs/UI/Mine/Extract_SpeedUp_Panel");
        GameObject go = NGUITools.AddChild(uiroot.gameObject, panel);
        return NGUITools.AddMissingComponent<ExtractSpeedUpPanel>(go);
    }
    public void Hide()
    {
        Transform container = transform.FindChild("MainContainer");
        PopupScale.ScaleDownAndDestory(container.gameObject, gameObject);
        instance = null;
    }

    void Awake()
    {
        btnSpeedUp = transform.FindChild("MainContainer/ElseArea/ButtonSpeedUp").GetComponent<UIButton>();
 
        labelTypePay_1 = transform.FindChild("MainContainer/TypeArea/Grid/Type_1/Pay/NumCoin").GetComponent<UILabel>();
        labelTypePay_2 = transform.FindChild("MainContainer/TypeArea/Grid/Type_2/Pay/NumIngot").GetComponent<UILabel>();
        labelSpeedRate_1 = transform.FindChild("MainContainer/TypeArea/Grid/Type_1/Desc").GetComponent<UILabel>();
        labelSpeedRate_2 = transform.FindChild("MainContainer/TypeArea/Grid/Type_2/Desc").GetComponent<UILabel>();

        UIEventListener.Get(btnSpeedUp.gameObject).onClick = OnClickBtnSpeedUp;
    }

    public void Init(int country)
    {
        myCountry = country;
        UpdateView();
    }

    public void UpdateView()
    {
        // Both the costs and the rates come from the config row chosen by the mine's Mode. The
        // same format string is used for both rates, with the rate as its only argument.
        CountryMine countryMine = CountryMineMgr.Instance.GetMineByCountry(myCountry);
        GameConfig.MineralDate prop = GameConfig.Prop.propMineral.Get(countryMine.Mode);

        labelTypePay_1.text = prop.SpeedUpByCoin.ToString();
        labelTypePay_2.text = prop.SpeedUpByIngot.ToString();
        string speedUpRate = Localization.Get("Label_378");
        labelSpeedRate_1.text = string.Format(speedUpRate, prop.SpeedUpByCoinRate);
        labelSpeedRate_2.text = string.Format(speedUpRate, prop.SpeedUpByIngotRate);
    }

    private void OnClickBtnSpeedUp(GameObject go)
    {
        // Clicks are ignored unless the mine for this country is in the extracting state.
        if (CountryMineMgr.Instance.CheckStateByCountry(myCountry) != Protocol.MineStateExtracting)
            return;

        int speedUpMode = GetSpeedMode();
        if (speedUpMode < 0)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11927));
            return;
        }
        CountryMine countryMine = CountryMineMgr.Instance.GetMineByCountry(myCountry);
        if (countryMine == null)
            return;
        GameConfig.MineralDate prop = GameConfig.Prop.propMineral.Get(countryMine.Mode);
        // Mode 0 is paid with coin and mode 1 with ingot. Each shows its own hint when the balance
        // is below the configured cost.
        if (speedUpMode == 0)
        {
            if (PlayerData.Coin < prop.SpeedUpByCoin)
            {
                HintContainer.Create(GameConfig.Prop.GetText(10008));
                return;
            }
        }
        else
        {
            if (PlayerData.Ingot < prop.SpeedUpByIngot)
            {
                HintContainer.Create(GameConfig.Prop.GetText(10009));
                return;
            }
        }
        // The button is disabled before sending so repeated clicks cannot send more requests.
        EnableBtnSpeedUp(false);
        Server.Send(NetProtocol.Server.mineSpeed(countryMine.Sn,speedUpMode));
    }
    /// <summary>
    /// 设置使能激活加速按钮
    /// </summary>
    public void EnableBtnSpeedUp(bool isActive)
    {
        btnSpeedUp.isEnabled = isActive;
    }
    /// <summary>
    /// 判断当前选择类型
    /// </summary>
    private int GetSpeedMode()
    {
        // The selection is read from toggle group 18 by object name. A name containing "Type_1"
        // maps to 0 and one containing "Type_2" maps to 1; no selection, or any other name,
        // returns -1.
        UIToggle currActive = UIToggle.GetActiveToggle(18);
        if (currActive != null && currActive.value)
        {
            string goname = currActive.gameObject.name;
            if (goname.Contains("Type_1"))
                return 0;
            else if (goname.Contains("Type_2"))
                return 1;
        }
        return -1;
    }
    
}
