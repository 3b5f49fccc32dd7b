/*
 * Manages a battle-field flag that holds up to three skill ids. OnShow fills free slots, and
 * OnSkill flashes the flag and clears a fired skill. The flag destroys itself two seconds after
 * its last skill is cleared. Clicking opens a single tip panel that lists the text of each skill
 * found in config; the panel closes on click or after three seconds.
 */
using UnityEngine;
using GalaxyUtility;
using GameConfig;

public class BattleFlag : MonoBehaviour {

  const int MaxFlagSkill = 3;

  BattleEffectMgr effectMgr;
  GameObject tip = null;

  public int Round { get; set; }

  /// <summary>
  /// A 0 entry marks a free slot; when all three slots are taken, OnShow drops the skill.
  /// </summary>
  public int[] skills = new int[MaxFlagSkill];

  void Start() {
    effectMgr = FindObjectOfType<BattleEffectMgr>();
  }

  public void OnShow(int skill) {
    for (int i = 0; i < MaxFlagSkill; ++i) {
      if (skills[i] == 0) {
        skills[i] = skill;
        break;
      }
    }
  }

  public void Remove() {
    HideTip();

    Destroy(gameObject);
  }

  public float OnSkill(int skill) {
    GEffectGenerator.Instantiate(gameObject, effectMgr.getEffectPrefab("shine/shine_02"), true);

    // remove skill
    int remain = 0;
    // Clears every slot holding this skill, duplicates included, while counting the slots still in
    // use. The caller waits the fixed 1.5 s this returns.
    for (int i = 0; i < MaxFlagSkill; ++i) {
      if (skills[i] == skill) {
        skills[i] = 0;
      }
      if (skills[i] > 0) {
        ++remain;
      }
    }

    // remove after N seconds
    if (remain == 0) {
      // Invoked by name, so renaming Remove breaks the delayed removal.
      Invoke("Remove", 2.0f);
    }

    return 1.5f;
  }

  public void OnClick() {
    // Only one tip exists at a time; further clicks are ignored until HideTip clears it.
    if (tip != null) {
      return;
    }
    for (int i = 0; i < MaxFlagSkill; i++) {
      SkillData skillData = Prop.propSkill.Get(skills[i]);
      if (skillData == null) {
        continue;
      }

      if (tip == null) {
        // The screen position is scaled to 0-1, e.g. y 540 on a 1080-pixel screen gives 0.5. Only
        // the converted y is used, and the tip sits at x 0.
        Vector3 inputPos = Camera.main.WorldToScreenPoint(transform.position);
        inputPos.x /= Screen.width;
        inputPos.y /= Screen.height;
        var topRoot = NGUIHelper.GetTopRoot();
        var PanelTip = Resources.Load<GameObject>("Prefabs/UI/MsgBox/BattleFlagTip");
        var pos = NGUIHelper.ScreenPosToNGUIPos(new Vector2(inputPos.x, inputPos.y));
        tip = NGUITools.AddChild(topRoot.gameObject, PanelTip);
        tip.transform.localScale = Vector3.one;
        tip.transform.position = new Vector3(0, pos.y, 0);
      }

      var text = StrUtility.ColorString(skillData.Comment, '$', "[9900CC]");
      text = StrUtility.ColorString(text, '<', "[0000FF]");

      // Slot i fills MainContainer{i+1}, so the prefab needs a container for each slot that holds
      // a known skill.
      var mainContainer = tip.transform.Find(string.Format("MainContainer{0}", (i+1)));
      (mainContainer.Find("Message")).GetComponent<UILabel>().text = text;
      UIEventListener.Get(mainContainer.gameObject).onClick = HideTip;

      mainContainer.gameObject.SetActive(true);
    }

    Invoke("HideTip", 3);
  }

  void HideTip() {
    if (tip != null) {
      PopupScale.ScaleDownAndDestory(tip, tip);
    }
    tip = null;
  }

  /// <summary>
  /// This overload matches the UIEventListener click delegate.
  /// </summary>
  void HideTip(GameObject go) {
    HideTip();
  }
}
