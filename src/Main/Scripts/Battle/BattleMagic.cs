/*
 * The battle-field object for a magic card. It records the card id and side, and plays the
 * side-specific skill animation while returning a fixed 1.5 s for callers to wait. It goes back to
 * idle when the animation ends and destroys itself on removal.
 */
using UnityEngine;
using GameConfig;

public class BattleMagic : MonoBehaviour {
  public int Cid {
    get;
    internal set;
  }

  public bool IsActive {
    get;
    internal set;
  }

  BattleEffectMgr effectMgr;
  void Start() {
    effectMgr = FindObjectOfType<BattleEffectMgr>();
  }

  void Update() {

  }

  public void UpdateInfo(int cid, bool isActive) {
    Cid = cid;
    IsActive = isActive;
  }

  public void PlayPutCardAnim() {

  }

  public float OnSkill() {
    if (IsActive) {
      animation.Play("MagicFieldOnSkill");
    } else {
      animation.Play("MagicFieldOnSkillOpp");
    }

    return 1.5f;
  }

  public void OnSkillAnimFinish() {
    animation.Play("MagicFieldIdle");
  }

  public void OnRemove() {
    Destroy(gameObject);
  }

  void Execute() {
    GEffectGenerator.Instantiate(gameObject, effectMgr.getEffectPrefab("shine/shine_02"), true);
  }
}
