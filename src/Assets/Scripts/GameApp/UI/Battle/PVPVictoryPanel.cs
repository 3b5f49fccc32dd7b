/*
 * Drives the PVP victory screen as a chain of timed steps. Show waits for the blurred background,
 * then the plate animates, the coin-gamble reward view plays, any updated routine notices appear,
 * and the reward rows fade in one after another. Clicking the reward button starts the experience
 * fly-in and, in the double-reward case, the coin fly-in. The level title's finish callback then
 * leads to either the level-up panel or the achievement notices, which finally arm the background
 * click. Every step reads shared state from Battle.Instance and PlayerData rather than from fields
 * passed along the chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PVPVictoryPanel : MonoBehaviour {

  /// <summary>
  /// Shown as the exp row's label and also passed to UIFlyTo as the fly-in amount, so both always
  /// read this same value.
  /// </summary>
  private const int REWARD_EXP_NUM = 50;  // 固定获得50exp

  [HideInInspector]
  public EventDelegate.Callback onClickBackground = null;
  [HideInInspector]
  public int levelBeforeReward = -1;

  public AudioClip audioCoinExplode = null;
  public AudioClip audioCoinGain = null;
  public AudioClip audioExpExplode = null;
  public AudioClip audioExpGain = null;

  void Awake() {
    // The button is wired here but stays invisible until its alpha fades in at the end of
    // OnShowReward.
    GameObject buttonReward = transform.FindChild("ButtonGetReward").gameObject;
    UIEventListener.Get(buttonReward).onClick = onButtonGetRewardClick;
  }

  /// <summary>
  /// Reuses a panel already in the scene if there is one, otherwise instantiates the prefab under
  /// the top UI root. Either way it resets the level title flag and records the current level on
  /// each call.
  /// </summary>
  public static PVPVictoryPanel Create() {
    PVPVictoryPanel panel = FindObjectOfType<PVPVictoryPanel>();
    if (panel == null) {
      UIRoot uiRoot = NGUIHelper.GetTopRoot();
      GameObject prefabPanel = Resources.Load<GameObject>("Prefabs/UI/Battle/PVPVictoryPanel");
      GameObject instance = NGUITools.AddChild(uiRoot.gameObject, prefabPanel);
      instance.transform.localScale = Vector3.one;
      panel = instance.GetComponent<PVPVictoryPanel>();
    }
    panel.GetComponentInChildren<LevelTitle>().updateFromServer = false;
    panel.levelBeforeReward = PlayerData.Level;

    return panel;
  }

  public void Show() {
    UIBluredBackground bluredBg = GetComponent<UIBluredBackground>();
    // The victory animation does not start here: show runs only when the blurred background
    // reports it has been fetched, while the level title is seeded immediately.
    bluredBg.onBluredBgFetched = show;
    initLevelData();
  }

  private void show() {
    StartCoroutine(playVictoryAnim());
  }

  private void initLevelData() {
    LevelTitle levelTitle = transform.GetComponentInChildren<LevelTitle>();
    // Seeds the title with the pre-battle level and exp, so the later exp animation starts from
    // where the player stood before the battle.
    levelTitle.initialLevel = PlayerData.BeforeBattleLevel;
    levelTitle.initialExp = PlayerData.BeforeBattleExp;
  }

  IEnumerator playVictoryAnim() {
    var plate = transform.FindChild("VictoryPlate").gameObject;
    plate.animation.Play("VictoryPlateShow");
    // Waits for the clip's full length so the move-up tween starts only after the plate has
    // finished showing.
    yield return new WaitForSeconds(plate.animation.GetClip("VictoryPlateShow").length);

    float moveupTime = 0.3f;
    NGUITools.AddMissingComponent<TweenPosAnim>(plate).Play(Vector3.zero, new Vector3(0, 200, 0),
                  moveupTime, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR),
                  TweenPosAnim.Space.LOCAL, true, null);
    NGUITools.AddMissingComponent<TweenScaleAnim>(plate).Play(1f * Vector3.one, 0.8f * Vector3.one,
                  moveupTime, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);

    // Waits for the 0.3 s tween plus another 0.3 s before handing off to the money reward.
    yield return new WaitForSeconds(moveupTime + 0.3f);

    ShowMoneyReward();
  }

  void ShowMoneyReward() {

    Battle battle = Battle.Instance;
    GameConfig.MatchData matchData = GameConfig.Prop.propMatch.Get(battle.FieldId);
    PlayerInfo ownInfo = battle.ownInfo;
    PlayerInfo oppInfo = battle.oppInfo;

    // A positive result counts as a win; zero or a negative result is passed to the view as not
    // won.
    bool ownWin = battle.result > 0;
    BattleGambleCoinReward battleGambleCoinReward = BattleGambleCoinReward.Instance;

    battleGambleCoinReward.UpdateView(matchData.Reward.Coin,
        ownInfo.PhotoPath, ownInfo.Name, oppInfo.PhotoPath, oppInfo.Name, ownWin); 

    // The chain continues only when the gamble view calls this finish delegate; if it never does,
    // nothing after this point runs.
    battleGambleCoinReward.AddFinishFunc(new EventDelegate(ShowQuestProcess));

  }
  
  void ShowQuestProcess() {
    StartCoroutine(OnShowQuestProcess());
  }

  IEnumerator OnShowQuestProcess() {
    bool process = false;
    bool isShowquest = false;
    // When this check returns true, routine notices are skipped entirely and the flow goes
    // straight to the rewards.
    isShowquest = BootcampMgr.Instance.CheckBlockById(10023, false);
    if(!isShowquest){
      foreach (var routine in RoutineMgr.Instance.Data.Values) {
        // Each updated routine shows one notice, 0.5 s apart, and has its flag cleared so a later
        // pass does not show it again.
        if (routine.IsUpdated) {
          QuestProcessPanel panel = QuestProcessPanel.Instance;
          panel.ShowNotice(routine);
          routine.IsUpdated = false;
          process = true;
          yield return new WaitForSeconds(0.5f);
        }
      }
    }

    // The extra 1.5 s lets the last notice be read before the rewards appear; with no notices
    // there is no added wait.
    if (process) {
      yield return new WaitForSeconds(1.5f);
    }

    ShowReward();
  }

  void ShowReward() {
    StartCoroutine(OnShowReward());
  }

  /// <summary>
  /// Fades in the title, then the exp row, the gem row (only if gems were gained) and the
  /// double-reward rows, 0.5 s apart, then the reward button over 1 s.
  /// </summary>
  IEnumerator OnShowReward() {
    GameObject title = transform.Find("Reward/Title").gameObject;
    GameObject exp = transform.Find("Reward/Exp").gameObject;
    GameObject gem = transform.Find("Reward/Gem").gameObject;
    GameObject rewardButton = transform.Find("ButtonGetReward").gameObject;

    NGUITools.AddMissingComponent<TweenColorAnim>(title).Play(
        new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN), null);
    yield return new WaitForSeconds(0.5f);
    exp.GetComponentInChildren<UILabel>().text = REWARD_EXP_NUM.ToString();
    NGUITools.AddMissingComponent<TweenColorAnim>(exp).Play(
        new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN), null);
    yield return new WaitForSeconds(0.5f);
    // Gems gained are the balance difference, e.g. 120 now against 100 before shows 20; zero or a
    // loss leaves the gem row unfaded.
    int rewardGemCounts = PlayerData.Stone - Battle.Instance.gemCountsBeforeBattle;
    if (rewardGemCounts > 0) {
      gem.GetComponentInChildren<UILabel>().text = rewardGemCounts.ToString();
      NGUITools.AddMissingComponent<TweenColorAnim>(gem).Play(
          new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN), null);
      yield return new WaitForSeconds(0.5f);
    }
    // 若实际获得金额比奖励多出一笔，说明是连胜翻倍
    GameConfig.MatchData matchData = GameConfig.Prop.propMatch.Get(Battle.Instance.FieldId);
    // Example: with Reward 100, DoubleReward 100 and 500 coins before the battle, a balance of 700
    // matches and the double rows show, while 600 does not.
    if (PlayerData.Coin - matchData.Reward.Coin - matchData.DoubleReward.Coin == PlayerData.BeforeBattleCoin) {
      GameObject extraTitle = transform.Find("DoubleReward/Title").gameObject;
      GameObject extraCoin = transform.Find("DoubleReward/Coin").gameObject;
      NGUITools.AddMissingComponent<TweenColorAnim>(extraTitle).Play(
          new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN), null);
      yield return new WaitForSeconds(0.5f);
      extraCoin.GetComponentInChildren<UILabel>().text = matchData.DoubleReward.Coin.ToString();
      NGUITools.AddMissingComponent<TweenColorAnim>(extraCoin).Play(
          new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN), null);
      yield return new WaitForSeconds(0.5f);
    }

    NGUITools.AddMissingComponent<TweenColorAnim>(rewardButton).Play(
        new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 1.0f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN), null);
  }

  void ShowAchievementProcess() {
    StartCoroutine(OnShowAchievementProcess());
  }

  /// <summary>
  /// Shows one notice per finished achievement, 0.5 s apart, skipping ids the manager does not
  /// know. It then clears the shared list so they are not shown twice, and arms the background
  /// click.
  /// </summary>
  IEnumerator OnShowAchievementProcess() {
    List<int> list = Battle.Instance.FinishAchievementList;
    for (int i = 0; i < list.Count; ++i) {
      int achievementId = list[i];
      Achievement achievement = AchievementMgr.Instance.GetItemById(achievementId);
      if (achievement == null) { continue; }

      AchievementProcessPanel panel = AchievementProcessPanel.Instance;
      panel.ShowNotice(achievement);
      yield return new WaitForSeconds(0.5f);
    }
    list.Clear();

    addClickBackgroundFunc();
  }

  void addClickBackgroundFunc() {
    if (onClickBackground != null) {
      EventDelegate callBack = new EventDelegate(onClickBackground);
      // oneShot drops the delegate after its first call, so repeated background clicks run the
      // callback once.
      callBack.oneShot = true;
      gameObject.GetComponent<UIBluredBackground>().click.Add(callBack);
    }

    var clickToContinue = transform.FindChild("ClickToContinue").gameObject;
    clickToContinue.AddComponent<TweenColorAnim>().PlayAlphaOnly(0, 1, 0.5f,
        GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
    clickToContinue.GetComponent<TweenScale>().PlayForward();
  }

  private void executeClickBackgroundFuncDelay() {
    Invoke("executeClickBackgroundFunc", 0.5f);
  }

  private void executeClickBackgroundFunc() {
    if (onClickBackground != null) {
      onClickBackground();
    }
  }

  void onButtonGetRewardClick(GameObject button) {
    // Disables the button first so a second click cannot start the animations again.
    NGUIHelper.EnableButtonClick(button, false);

    NGUITools.AddMissingComponent<TweenColorAnim>(button).PlayAlphaOnly(1, 0, 0.3f,
        GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);

    StartCoroutine(playIncreaseExpAnim());

    GameConfig.MatchData matchData = GameConfig.Prop.propMatch.Get(Battle.Instance.FieldId);
    // Uses the same double-reward test as OnShowReward; the coin fly-in runs only when it holds.
    if (PlayerData.Coin - matchData.Reward.Coin - matchData.DoubleReward.Coin == PlayerData.BeforeBattleCoin) {
      StartCoroutine(playIncreaseCoinAnim());
    }
  }

  /// <summary>
  /// Counts the coin label up over 1 s from the balance without the double reward to the current
  /// balance (e.g. 600 up to 700 when DoubleReward is 100), and turns on the looping sparkle
  /// sprite.
  /// </summary>
  void increaseCoinNum() {
    GameConfig.MatchData matchData = GameConfig.Prop.propMatch.Get(Battle.Instance.FieldId);
    int extraCoin = matchData.DoubleReward.Coin;

    GameObject ownNum = transform.FindChild("Own_Coin/Number").gameObject;
    LabelNumValueChange labelNum = NGUITools.AddMissingComponent<LabelNumValueChange>(ownNum);
    labelNum.ChangeValueFromTo(PlayerData.Coin - extraCoin, PlayerData.Coin, 1);

    GameObject explodeSfx = transform.FindChild("Own_Coin/IncreaseSfx").gameObject;
    UISprite sprite = explodeSfx.transform.GetComponent<UISprite>();
    sprite.enabled = true;
    NGUITools.AddMissingComponent<SpriteAnim>(explodeSfx).PlayLoop(30, 1.0f - 0.0f, null);
  }

  IEnumerator playIncreaseExpAnim() {
    yield return new WaitForSeconds(0.3f);

    LevelTitle levelTitle = transform.GetComponentInChildren<LevelTitle>();
    // Both branches end in ShowAchievementProcess; the level-up branch reaches it through the
    // level-up panel's onDestory callback.
    bool levelUp = PlayerData.Level > PlayerData.BeforeBattleLevel;
    if (levelUp && PlayerData.Level <= 20) {  // 等级不超过20的时候弹出升级面板
      levelTitle.onAnimFinished = showLevelUpPanel;
    } else {
      levelTitle.onAnimFinished = ShowAchievementProcess;
    }
    NGUITools.AddMissingComponent<TweenColorAnim>(levelTitle.gameObject).Play(
        new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 1.0f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN), null);

    GameObject expSprite = transform.FindChild("Reward/Exp/Sprite").gameObject;
    UIFlyTo.Begin(expSprite, levelTitle.gameObject, "Prefabs/UI/Battle/BattleResultExp",
        REWARD_EXP_NUM,
        audioExpExplode, audioExpGain);

    UIFlyTo flyTo = expSprite.GetComponent<UIFlyTo>();
    // Waits frame by frame for the fly-in to report finished before marking the title dirty, so
    // the title change follows the arrival of the fly-in.
    while (!flyTo.animFinished) {
      yield return null;
    }

    transform.GetComponentInChildren<LevelTitle>().SetDirty();
  }

  IEnumerator playIncreaseCoinAnim() {
    // Waits 0.8 s, then shows the own-coin row at the balance without the double reward and flies
    // the double-reward coins to its icon. The count-up in increaseCoinNum is scheduled 0.8 s
    // after that.
    yield return new WaitForSeconds(0.8f);

    GameConfig.MatchData matchData = GameConfig.Prop.propMatch.Get(Battle.Instance.FieldId);
    GameObject ownCoin = transform.FindChild("Own_Coin").gameObject;
    ownCoin.GetComponentInChildren<UILabel>().text = (PlayerData.Coin - matchData.DoubleReward.Coin).ToString();
    NGUITools.AddMissingComponent<TweenColorAnim>(ownCoin).Play(
        new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 1.0f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN), null);

    UIFlyTo.Begin(transform.FindChild("DoubleReward/Coin/Sprite").gameObject, ownCoin.transform.FindChild("Icon").gameObject,
        "Prefabs/UI/Battle/BattleResultCoin", matchData.DoubleReward.Coin,
        audioCoinExplode, audioCoinGain);

    Invoke("increaseCoinNum", 0.8f);
  }

  void showLevelUpPanel() {
    LevelUpPanel levelUpPanel = LevelUpPanel.Create();
    levelUpPanel.Show();
    levelUpPanel.onDestory = ShowAchievementProcess;
  }

}
