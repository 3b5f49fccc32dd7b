/*
 * Shows one battle round as a shortcut entry. Init stores both players' card records and the round
 * number, Awake caches the child panels and label, and Start fills them in. Init has to run before
 * Start to take effect; otherwise the round shows 0 and the null records are skipped. Drags and
 * clicks on the title button are forwarded to the nearest UISlideDrag parent.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShortcutBattleRound : UIShortcut {

  private int mRound;
  public int Round { get { return mRound; } }

  private Dictionary<int, int> mOwnRecord;
  private Dictionary<int, int> mOppRecord;

  private BattleCardHistoryPanel ownPanel = null;
  private BattleCardHistoryPanel oppPanel = null;

  private UILabel labelRound = null;

  public virtual void Init(Dictionary<int, int> ownRecord, Dictionary<int, int> oppRecord, int round) {
    mOwnRecord = ownRecord;
    mOppRecord = oppRecord;
    mRound = round;
  }

	void Awake () {
    ownPanel = transform.FindChild("Battle_Own_History").GetComponent<BattleCardHistoryPanel>();
    oppPanel = transform.FindChild("Battle_Opp_History").GetComponent<BattleCardHistoryPanel>();
    labelRound = transform.FindChild("BtnTitle/Label").GetComponent<UILabel>();

    UIEventListener.Get(transform.FindChild("BtnTitle").gameObject).onDrag = OnDragButton;
    UIEventListener.Get(transform.FindChild("BtnTitle").gameObject).onClick = OnClickButton;
	}

  void Start() {

    labelRound.text = GameConfig.Prop.ChineseNumber(mRound);

    if (mOwnRecord != null) {
      // Each entry maps a card id to its attack power; a null record leaves that side's panel
      // empty.
      foreach (KeyValuePair<int, int> kvp in mOwnRecord) {
        int cardId = kvp.Key;
        int attackPower = kvp.Value;
        ownPanel.AddRecord(attackPower, cardId);
      }
    }
    if (mOppRecord != null) {
      foreach (KeyValuePair<int, int> kvp in mOppRecord) {
        int cardId = kvp.Key;
        int attackPower = kvp.Value;
        oppPanel.AddRecord(attackPower, cardId);
      }
    }
  }
  
  //-------  private method ------------

  void OnDragButton(GameObject go, Vector2 delta) {
    UISlideDrag slideDrag = NGUITools.FindInParents<UISlideDrag>(transform);
    // Each drag event is forwarded as OnDragStart rather than OnDrag.
    UICamera.Notify(slideDrag.gameObject, "OnDragStart", null);
  }

  void OnClickButton(GameObject go) {
    UISlideDrag slideDrag = NGUITools.FindInParents<UISlideDrag>(transform);
    UICamera.Notify(slideDrag.gameObject, "OnClick", null);
  }

}
