/*
 * Shows how many spare hero cards of each color can be broken down, what that costs in coins and
 * what souls it yields, and asks the server to break down the checked colors. Open fills the panel
 * once the blurred background is ready: InitData counts spare cards per color into the colors,
 * coins and souls arrays, and UpdateView draws the bars and soul counters. OnClickDecompose
 * confirms the coin cost and sends decomposeAll. PlayTween then empties the checked bars one after
 * another and ends in UpdateNext, which re-enables input. All methods share the three arrays,
 * indexed by color 2 to 6, and the checkbox states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;
using NetProtocol;
using GameConfig;
public class CardOneClickSelectContainer : MonoBehaviour {
    public AudioClip openSound;
    public AudioClip closeSound;
    private UIGrid mProgressGrid;
    private UIGrid mSoulGrid;
    private Transform transMain;
    private MyCheckBoxMgr myCheckBoxMgr;
    private int[] colors;
    private int[] souls;
    private int[] coins;
    private UILabel labelSoulGet;
    private UILabel labelSoulOwn;
    private UILabel coinCost;
    private UIButton btnOpera;
    private int maxNum;
    private static CardOneClickSelectContainer instance = null;
    /// <summary>
    /// Acts only when opened cards are loaded: it gets or creates the panel and points its blurred
    /// background's fetched callback at onBluredBgFetched. Otherwise it just asks the server for
    /// all opened cards and opens nothing.
    /// </summary>
    public static void Open() {
        if (OpenedCardMgr.Instance.IsLoaded) {
            bool hasBluredBg = false;
            //檢測是否已經開啟一鍵材料分解界面
            BagOneClickContainer container = FindObjectOfType<BagOneClickContainer>();
            if (container != null) {
                container.DestoryBluredBgDelay();
                hasBluredBg = true;
            }
            else {
                hasBluredBg = true;
            }
            if (hasBluredBg) {
                CardOneClickSelectContainer self = CardOneClickSelectContainer.Instance;
                UIBluredBackground bluredBg = self.GetComponent<UIBluredBackground>();
                bluredBg.onBluredBgFetched = self.onBluredBgFetched;
            }
		}
		else {
			Server.Send(NetProtocol.Server.getAllOpenedCards());
		}
    }
    /// <summary>
    /// Runs once the blurred background is ready: it fills the data, draws the view, and after 2
    /// seconds FinishTween turns the MainContainer collider off. Invoke finds the method by its
    /// name string, so renaming FinishTween breaks this silently.
    /// </summary>
    private void onBluredBgFetched() {
        InitData();
        UpdateView();
        Invoke("FinishTween", 2f);
    }
    /// <summary>
    /// Unlike Instance, this never searches or creates. It returns the cached panel, or null when
    /// nothing is cached or the cached panel's GameObject is inactive in the hierarchy.
    /// </summary>
    public static CardOneClickSelectContainer GetInstance {
        get {
            if (instance != null && !instance.gameObject.activeInHierarchy) {
                return null;
            }
            return instance;
        }
    }
    /// <summary>
    /// Searches the scene on every read and overwrites the cached field. It loads a new prefab
    /// under UIRoot only when no panel is found.
    /// </summary>
    public static CardOneClickSelectContainer Instance {
        get {
            instance = FindObjectOfType<CardOneClickSelectContainer>();
            if (instance == null) {
                instance = Create();
            }
            return instance;
        }
    }
    private static CardOneClickSelectContainer Create() {
        var original = Resources.Load("Prefabs/UI/CardSet/Card_One_Click_Select_Container");
        var ins = Instantiate(original, Vector3.zero, Quaternion.identity) as GameObject;
        ins.transform.parent = FindObjectOfType<UIRoot>().transform;
        ins.transform.localScale = Vector3.one;
        return ins.GetComponent<CardOneClickSelectContainer>();
    }
    public void Hide() {
        PopupScale.ScaleDownAndDestory(GetComponentInChildren<PopupScale>().gameObject, gameObject);
        NGUITools.PlaySound(closeSound);
        instance = null;	//引導時高亮中可以直接hide後Instance獲取失敗
    }
    private void Awake() {
        maxNum = 0;
        transMain = transform.Find("MainContainer");
        // Child k of Grid0 (progress bars) and child k of Grid1 (soul counters) both stand for
        // color k+2, the same mapping the checkbox index uses.
        mProgressGrid = this.transform.FindChild("MainContainer/AnchorCenter/Grid0").GetComponent<UIGrid>();
        mSoulGrid = transform.FindChild("MainContainer/AnchorCenter/Grid1").GetComponent<UIGrid>();//用於獲得靈魂
        myCheckBoxMgr = transform.FindChild("MainContainer/AnchorCenter/Grid2").GetComponent<MyCheckBoxMgr>();//選擇分解哪些顏色
        labelSoulGet = transform.FindChild("MainContainer/AnchorCenter/Value_Soul_Get").GetComponentInChildren<UILabel>();
        labelSoulOwn = transform.FindChild("MainContainer/AnchorCenter/Value_Soul_Own").GetComponentInChildren<UILabel>();
        coinCost = transform.FindChild("MainContainer/AnchorCenter/CoinCost/Number").GetComponent<UILabel>();
        btnOpera = transform.FindChild("MainContainer/AnchorCenter/BtnOpera").GetComponent<UIButton>();
        UIEventListener.Get(btnOpera.gameObject).onClick = OnClickDecompose;
    }
    private void Start() {
        NGUITools.PlaySound(openSound);
    }
    /// <summary>
    /// The guards run in order: PVP matching, the bootcamp block check, no spare cards at all
    /// (maxNum 0), then a zero coin cost for the checked colors. Any one of them ends the click
    /// without a request.
    /// </summary>
    private void OnClickDecompose(GameObject go) {
        if (MainContainer.pvpMatching) {
            HintContainer.Create(GameConfig.Prop.GetText(TextId.PVP_MATCH_TIP_CANNOT_DECOMPOSE));
            return;
        }
        if (BootcampMgr.Instance.CheckBlockById(10036)) {
            return;
        }
        if (maxNum <= 0) {
            HintContainer.Create(GameConfig.Prop.GetText(TextId.HAVENT_ONE_CARD_CANBE_DECOMPOSED));
            return;
        }

        int[] curValArr = GetCurCoinAndSoul();
        if (curValArr[0] <= 0) {
            return;
        }
        // The cost shown in the box is taken at click time, but the coin check inside the callback
        // reads PlayerData.Coin again when the player confirms.
        ExpendBox.Create(GameConfig.Prop.GetText(TextId.ONE_CLICK_DECOMPOSE_TIP), 0, curValArr[0], () => {
            if (PlayerData.Coin < curValArr[0]) {
                HintContainer.Create(GameConfig.Prop.GetText(TextId.COIN_NOT_ENOUGH));
                return;
            }
            ////所有卡分解之前，禁止點擊界面信息
            transMain.collider2D.enabled = true;
            List<int> colorList = new List<int>();
            bool[] cks = myCheckBoxMgr.ChecksArr;
            // Checkbox i maps to color i+2, so the first box is color 2 and the fifth is color 6.
            // The checked colors are zeroed here before sending, so later cost and soul sums leave
            // them out.
            for (int i = 0; i < 5; ++i) {
                if (cks[i]) {
                    colors[i + 2] = 0;
                    coins[i + 2] = 0;
                    souls[i + 2] = 0;
                    colorList.Add(i + 2);
                }
            }
            Server.Send(NetProtocol.Server.decomposeAll(colorList));
        });
    }
    /// <summary>
    /// Recomputes maxNum first so every bar uses the same scale. With no argument, bar k shows
    /// colors[k+2] out of maxNum (for example 3 of 12) and its soul label counts up to souls[k+2]
    /// over one second. With a transform, only that bar and its soul label drop to 0.
    /// </summary>
    public void UpdateView(Transform trans = null) {
        CountMaxNum();
        int index;
        if (trans == null) {
            foreach (Transform child in mProgressGrid.GetChildList()) {
                index = mProgressGrid.GetIndex(child);
                int color = index + 2;
                child.GetComponent<ProgressJewel>().SetPoint(colors[color], maxNum);
                UILabelCounter.Begin(mSoulGrid.GetChild(index).GetComponentInChildren<UILabel>(), 1.0f, souls[color]);
            }
        }else {
            index = mProgressGrid.GetIndex(trans);
            trans.GetComponent<ProgressJewel>().SetPoint(0, maxNum);
            UILabelCounter.Begin(mSoulGrid.GetChild(index).GetComponentInChildren<UILabel>(), 1.0f, 0);
        }
    }
    /// <summary>
    /// Rebuilds the per-color totals from scratch out of OpenedCardMgr's data, then refreshes the
    /// cost text, the checkbox states and the owned-soul counter.
    /// </summary>
    public void InitData() {
        //收集當前已開啟卡牌信息
        colors = new int[9];
        souls = new int[9];
        coins = new int[9];
        int color;
        GameConfig.PropCard propCard = GameConfig.Prop.propCard;
        GameConfig.CardData curData;
        OpenedCard card;
        int num;
        int cid;
        float soul;
        foreach (KeyValuePair<int, OpenedCard> pair in OpenedCardMgr.Instance.Data) {
            cid = pair.Key;
            curData = propCard.Get(cid);
            if (curData == null) continue;
            card = pair.Value;
            // Only copies beyond curData.Count are counted. For example, Num 5 with Count 2 gives
            // 3; with a decompose value of 4 and a decomposeCostCoin of 10, that color gains 12
            // souls and 30 coins.
            num = card.Num - curData.Count;
            if (curData.Count <= 0) continue;
            if (num <= 0) continue;
            color = curData.Args.Color;

            //分解品质仅限5星以下的英雄卡片
            if (curData == null) continue;
            if (curData.decompose <= 0) continue;
            // Only cards with resType 2 and a positive decompose value add to the totals; the soul
            // product is floored before it is added.
            if (curData.resType != 2) continue;

            soul = num * curData.decompose;
            coins[color] += num * curData.decomposeCostCoin;
            colors[color] += num;
            souls[color] += Mathf.FloorToInt(soul);
        }

        UpdateDesc();
        //动画更新靈魂數值
        labelSoulOwn.text = "0";
        UILabelCounter.Begin(labelSoulOwn, 1.0f, PlayerData.Soul);
    }
    /// <summary>
    /// Zeroes the checked colors, chains the bar tweens, and asks the server again for all opened
    /// cards. The button stays disabled until UpdateNext runs at the end of the chain.
    /// </summary>
    public void PlayTween() {
        //點擊按鈕之後就禁用按鈕,所有分解動畫完成之後才啟用按鈕
        btnOpera.isEnabled = false;
        transMain.collider2D.enabled = true;
        bool[] cks = myCheckBoxMgr.ChecksArr;
        List<int> mapIndex = new List<int>();
        for (int i = 0; i < 5; ++i) {
            if (cks[i]) {
                colors[i + 2] = 0;	//下面會更改進度條，此處必須賦值為0
                souls[i + 2] = 0;	//下面會更改進度條，此處必須賦值為0
                mapIndex.Add(i);
            }
        }
        // When a checked bar finishes its tween, the next checked bar is emptied through
        // UpdateView(next), and the last bar's finish calls UpdateNext. oneShot drops each
        // delegate after it fires, so repeated plays don't stack handlers.
        for (int i = 0; i < mapIndex.Count; ++i) {
            Transform trans = mProgressGrid.GetChild(mapIndex[i]);
            ProgressJewel pj = trans.GetComponent<ProgressJewel>();
            pj.SetTween(ProgressRoll.TweenDirection.Forward);
            if (i + 1 < mapIndex.Count) {
                Transform next = mProgressGrid.GetChild(mapIndex[i + 1]);
                EventDelegate ed = new EventDelegate(UpdateView);
                ed.oneShot = true;
                ed.parameters[0].obj = next;
                EventDelegate.Add(pj.onFinished, ed);
            }else {
                EventDelegate ed = new EventDelegate(UpdateNext);
                ed.oneShot = true;
                EventDelegate.Add(pj.onFinished, ed);
            }
        }
        // Starts the chain by emptying the first checked bar. At least one box must be checked,
        // because mapIndex[0] is read here.
        UpdateView(mProgressGrid.transform.GetChild(mapIndex[0]));
        Server.Send(NetProtocol.Server.getAllOpenedCards());
    }
    public void FinishTween() {
        transMain.collider2D.enabled = false;
    }
    /// <summary>
    /// Final step of the PlayTween chain: it rescales the bars, unlocks the button and the
    /// collider, and refreshes the descriptions and the owned-soul counter.
    /// </summary>
    private void UpdateNext() {
        //計算能夠【分解的卡片id】中最大類別數量
        CountMaxNum();
        btnOpera.isEnabled = true;	//默認啟用分解按鈕，這樣才能重新分解
        transMain.collider2D.enabled = false;	//允許重新查看界面信息
        UpdateDesc();
        //動畫更新靈魂數值
        labelSoulOwn.text = "0";
        UILabelCounter.Begin(labelSoulOwn, 1.0f, PlayerData.Soul);
    }
    /// <summary>
    /// Does nothing until InitData has created colors. It sets which checkboxes can be used, shows
    /// the coin cost, counts the soul gain up, and enables the button only when the cost is above
    /// zero.
    /// </summary>
    public void UpdateDesc() {
        if (colors == null || colors.Length == 0) return;
        //更新checkbox是否可用
        bool[] enablesArr = new bool[7];
        // Slots 0 to 5 follow colors 2 to 7, so a color with no spare cards disables its box; slot
        // 6 is forced on below whatever the counts are.
        for (int i = 2; i <= 7; ++i) {
            enablesArr[i - 2] = colors[i] > 0 ? true : false;
        }
        enablesArr[6] = true;	//5星以上的卡牌因為不能被分解，所以顏色為零，
        myCheckBoxMgr.Enablesarr = enablesArr;
        int[] curValArr = GetCurCoinAndSoul();
        // The cost is wrapped in NGUI color markup [FF0000]...[-] when the player has fewer coins
        // than it needs.
        coinCost.text = PlayerData.Coin < curValArr[0] ? string.Format("[FF0000]{0}[-]", curValArr[0]) : curValArr[0].ToString();
        labelSoulGet.text = "0";
        UILabelCounter.Begin(labelSoulGet, 1.0f, curValArr[1]);//動畫更新獲取靈魂值
        //有可分解的才可以按下面的按鈕
        btnOpera.isEnabled = curValArr[0] > 0 ? true : false;
    }
    /// <summary>
    /// Returns {coin cost, soul gain} summed over the checked colors. For example, boxes 0 and 2
    /// checked with coins[2]=30 and coins[4]=20 give a cost of 50. Both values are 0 when nothing
    /// is checked.
    /// </summary>
    private int[] GetCurCoinAndSoul() {
        int[] curValArr = new int[2];
        curValArr[0] = 0;
        curValArr[1] = 0;
        //計算消耗金币數值，和可以獲得的靈魂數值
        //對某個類，如果要分解，那麼獲得金币和靈魂
        bool[] cks = myCheckBoxMgr.ChecksArr;
        for (int i = 0; i < 5; ++i) {
            if (cks[i]) {
                curValArr[0] += coins[i + 2];
                curValArr[1] += souls[i + 2];
            }
        }
        return curValArr;
    }
    /// <summary>
    /// Largest card count among colors 2 to 7, or 0 when there is none; it needs colors to have
    /// been filled by InitData first.
    /// </summary>
    private void CountMaxNum() {
        maxNum = 0;
        for (int i = 2; i <= 7; ++i) {
            if (colors[i] > maxNum) {
                maxNum = colors[i];
            }
        }
    }
}
