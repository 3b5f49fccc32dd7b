/*
 * Shows the gamble result, with the pot of coins flying to the winner's portrait. Instance reuses
 * or creates the popup, and UpdateView fills in the amount, portraits, names and winner side.
 * Start plays the intro animation and launches the coin flight after 1.3 s. When the flight ends,
 * the click-to-continue label fades in and background clicks are enabled; delegates added with
 * AddFinishFunc are attached to that click.
 */
using UnityEngine;

public class BattleGambleCoinReward : MonoBehaviour {

    public static BattleGambleCoinReward Instance {
        get {
            BattleGambleCoinReward instance = FindObjectOfType<BattleGambleCoinReward>();
            if (instance == null) instance = Create();
            return instance;
        }
    }

    private static BattleGambleCoinReward Create() {
        UIRoot topRoot = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Battle/Battle_Gamble_Coin_Reward");
        GameObject go = NGUITools.AddChild(topRoot.gameObject, prefab);
        return go.GetComponent<BattleGambleCoinReward>();
    }

    public void Hide() {
        NGUITools.Destroy(gameObject);
    }

    private void Awake() {
        gambleCoin = transform.Find ("MainContainer/Battle_Gamble_Coin").GetComponent<BattleGambleCoin> ();
        ownPortrait = transform.Find ("MainContainer/Own/Portrait").GetComponent<UISprite> ();
        oppPortrait = transform.Find ("MainContainer/Opp/Portrait").GetComponent<UISprite> ();
        ownLabelName = transform.Find ("MainContainer/Own/Name").GetComponent<UILabel> ();
        oppLabelName = transform.Find ("MainContainer/Opp/Name").GetComponent<UILabel> ();
        background = transform.Find ("WidgetCollider").GetComponent<UIWidgetBackground> ();
        // Clicks stay disabled until the coin flight finishes.
        background.enabledClick = false;
    }

    private void Start() {
        transform.Find ("MainContainer").GetComponent<Animation> ().Play ("GambleCoinReward");
        Invoke ("PlayCoinFly", 1.3f);
    }

    public void PlayCoinFly() {
        // The amount is read back from the coin display, so UpdateView must have run before this
        // call, which happens 1.3 s after Start.
        int num = gambleCoin.MoneyReward.GetNum ();
        GameObject targetObj = ownPortrait.gameObject;
        // mWinnerIsActive true sends the coins to the own portrait, otherwise to the opponent's.
        if (!mWinnerIsActive) targetObj = oppPortrait.gameObject;
        UIFlyTo.Begin(gambleCoin.gameObject, targetObj, "Prefabs/UI/Battle/BattleResultCoin",
            num, audioCoinExplode, audioCoinGain);
        // When the flight animation finishes, OnPlayCoinFly fades in the continue prompt and
        // enables background clicks.
        gambleCoin.GetComponent<UIFlyTo> ().onAnimFinished = OnPlayCoinFly;
        // The pot counts down to zero over 0.5 s while the coins fly.
        gambleCoin.IncreaseNum(0.5f, -num);
    }

    private void OnPlayCoinFly() {
        Transform transContinuePos = transform.Find ("MainContainer/ClickToContinue");
        TweenAlpha.Begin (transContinuePos.gameObject, 0.5f, 1);
        background.enabledClick = true;
    }

    public void UpdateView(int coin, string ownPortraitPath, string ownName, string oppPortraitPath, string oppName, bool winnerIsActive) {
        mWinnerIsActive = winnerIsActive;
        // Money type 0 is used for the pot. The coin component only stores the values here and
        // draws them once it has started.
        gambleCoin.UpdateView (0, coin);
        ownPortrait.spriteName = ownPortraitPath;
        ownLabelName.text = ownName;
        oppPortrait.spriteName = oppPortraitPath;
        oppLabelName.text = oppName;
    }

    public void AddFinishFunc(EventDelegate ed) {
        EventDelegate.Add(background.click, ed);
    }

    private BattleGambleCoin gambleCoin;
    private UISprite ownPortrait;
    private UILabel ownLabelName;
    private UISprite oppPortrait;
    private UILabel oppLabelName;
    private UIWidgetBackground background;
    private bool mWinnerIsActive = false;
    public AudioClip audioCoinExplode;
    public AudioClip audioCoinGain;
}
