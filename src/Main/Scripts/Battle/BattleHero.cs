/*
 * Drives one hero card on the battle field. Awake binds the child meshes and labels, OnEnterField
 * fills them from card config, and callers then push new hp, attack and defense values. Attack is
 * Hp plus the equipment and extra bonuses, so those parts are stored separately and summed only
 * when shown. Buffs go through SetExtraAttack/SetExtraDefense: these start an effect, apply the
 * value after the effect's delay, and return the total time so the caller can wait before its next
 * step. The flag tables hold states such as slots blocked by a ready skill, which CanPutSlotCard
 * reads back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameConfig;

public class BattleHero : MonoBehaviour {
  /// <summary>
  /// The number of generic enter and death voice variants per sex; the voice keys end in 1 to
  /// MaxCommonVoice.
  /// </summary>
  const int MaxCommonVoice = 3;

  [System.Serializable]
  public class HeroAudioClip {
    public AudioClip audioClip;
    public bool loop;
  }

  /// <summary>
  /// playAttackAnim uses this to choose the strike clip (OWN_SIDE) or the plain attack clip
  /// (BOTH_SIDE). The side is chosen separately from isActive.
  /// </summary>
  public enum AttackAnimType {
    OWN_SIDE,
    BOTH_SIDE
  }

  public enum ShakeType {
    DAMAGE,
    DEATH
  }

  public int Cid { get; internal set; }
  /// <summary>
  /// Picks the Own or Opp animation clips, the click behaviour and whether support bonuses apply.
  /// OnEnterField sets it.
  /// </summary>
  bool isActive = false;
  public bool IsActive {
    get { return isActive; }
    set { isActive = value; }
  }

  public int Hp { get; set; }
  public int ExtraAtk { get { return extraAtk; } }
  public int ExtraDef { get { return extraDef; } }
  public int Atk { get { return Hp + equipAtk + extraAtk; } }
  public int Def { get { return equipDef + extraDef; } }
  /// <summary>
  /// The last hp loss as a negative number, stored by UpdateHp just before the damage label is
  /// shown.
  /// </summary>
  public int DamageNum { get; set; }
  public int attackHp { get; set; }
  public int attackDef { get; set; }
  /// <summary>
  /// Added only to the attack label in updateHpAtkValue; the Atk property does not include it.
  /// </summary>
  public int strikeAtk { get; set; }

  TextMesh hp;
  TextMesh attack;
  TextMesh defense;
  float mPressTm = 0;
  public float pressTipsDelay = 0.2f;
 
  public TransformTo movement;
  public BattleEffectMgr effectMgr;

  public GameObject shoot;
  public GameObject hit;
  public GameObject army;
  public GameObject element;
  public GameObject center;
  public GameObject equipment;
  public GameObject attackIcon;
  public GameObject hpIcon;

  GameObject shadow;

  /// <summary>
  /// Flag tables keyed by int flag id. A missing key reads as 0 through GetFlag2/GetFlag3.
  /// </summary>
  Hashtable flags2;
  Hashtable flags3;

  /// <summary>
  /// Indexed by card.Args.Mode to pick the army mesh child. Index 0 is empty, and a mode outside
  /// 0-4 throws.
  /// </summary>
  static string[] ArmyMeshName = { string.Empty, "Gong", "Qi", "Bu", "Qiang" };

  /// <summary>
  /// Every child path looked up here must exist in the prefab; otherwise Awake throws and the
  /// fields after it stay unset.
  /// </summary>
  void Awake() {
    movement = gameObject.AddComponent<TransformTo>();
    hp = transform.Find("RootObject/Hp").GetComponent<TextMesh>();
    attack = transform.Find("RootObject/Attack").GetComponent<TextMesh>();
    defense = transform.Find("RootObject/Defense").GetComponent<TextMesh>();
    attackIcon = transform.Find("RootObject/Mesh/AttackIcon").gameObject;
    hpIcon = transform.Find("RootObject/Mesh/HpIcon").gameObject;
    shadow = transform.FindChild("Shadow").gameObject;
    effectMgr = FindObjectOfType<BattleEffectMgr>();
    shoot = transform.Find("Shoot").gameObject;
    hit = transform.Find("Hit").gameObject;
    army = transform.Find("RootObject/Mesh/Army").gameObject;
    element = transform.Find("Element").gameObject;
    center = transform.Find("Center").gameObject;
    equipment = transform.Find("Equipment").gameObject;
    attack.renderer.material.SetColor("_Color", new Color(255, 0, 0));
    hp.renderer.material.SetColor("_Color", new Color(0, 255, 0));
    defense.renderer.material.SetColor("_Color", new Color(255, 255, 0));

    flags2 = new Hashtable();
    flags3 = new Hashtable();

    // Creates one AudioSource per clip entry, so the clips must be assigned in the inspector
    // before Awake runs.
    initHeroAudio();
  }

  void Update() {
    var pos = shadow.transform.position;
    pos.y = BattleField.groundHeight;
    shadow.transform.position = pos;

    // Keeps the shadow on the ground and fades it with height. E.g. a hero 4 units up gives 1 - 4
    // * 0.05 = 0.8 for both scale and alpha; at 20 units it reaches 0.
    float delta = 1 - (transform.position.y - pos.y) * 0.05f;
    shadow.transform.localScale = new Vector3(delta, delta, delta);
    shadow.renderer.material.color = new Color(1f, 1f, 1f, delta);
  }

  public List<HeroAudioClip> audioClips;
  List<AudioSource> audioSources = new List<AudioSource>();

  void initHeroAudio() {
    for (int i = 0; i < audioClips.Count; ++i) {
      var audioSource = gameObject.AddComponent<AudioSource>();
      audioSource.clip = audioClips[i].audioClip;
      audioSource.loop = audioClips[i].loop;
      audioSources.Add(audioSource);
    }
  }

  /// <summary>
  /// Starts or stops every source whose clip name equals name. If no clip matches, nothing happens.
  /// </summary>
  public void PlayAudio(string name, bool play = true) {
    foreach (var audioSource in audioSources) {
      if (audioSource.clip.name.Equals(name)) {
        if (play)
          audioSource.Play();
        else
          audioSource.Stop();
      }
    }
  }

  public void OnClick() {
    Battle battle = Battle.Instance;
    // Clicking the active hero cancels a pending put if the battle is waiting for one; otherwise
    // it focuses the view.
    if (isActive) {
      if (battle.waitPut) {
        battle.WaitCancelPut();
      } else {
        battle.LookAtBattleHero(true);
      }
    } else {
      battle.LookAtBattleHero(false);
    }
  }

  /// <summary>
  /// Does nothing if cid has no card config. Otherwise it resets the hero to that card's base
  /// state.
  /// </summary>
  public void OnEnterField(int cid, bool active, bool voice = true) {
    var card = Prop.propCard.Get(cid);
    if (card == null) {
      return;
    }

    if (voice) {
      if (!string.IsNullOrEmpty(card.VoiceEnter)) {
        Battle.Instance.battleField.voiceMgr.PlayHeroVoice(card.VoiceEnter);
      } else {
        // Fallback voice when the card has none: Sex 2 uses the female keys and anything else the
        // male ones. The int Random.Range excludes its maximum, so this gives e.g. "MaleE1" to
        // "MaleE3".
        var key = card.Args.Sex == 2 ? string.Format("FemaleE{0}", Random.Range(1, MaxCommonVoice + 1)) : string.Format("MaleE{0}", Random.Range(1, MaxCommonVoice + 1));
        Battle.Instance.battleField.voiceMgr.PlayHeroVoice(key);
      }
    }

    Cid = cid;
    var texture = card.LoadArt();
    transform.Find("RootObject/Mesh/Portrait").renderer.material.mainTexture = texture;

    transform.Find(string.Format("RootObject/Mesh/Army/{0}", ArmyMeshName[card.Args.Mode])).gameObject.SetActive(true);

    var offenstive = transform.Find("RootObject/SkillPreFight").gameObject;
    var defensive = transform.Find("RootObject/SkillDead").gameObject;
    // Both skill markers start hidden, and GetSkillObject only returns a marker while it is
    // active.
    offenstive.SetActive(false);
    defensive.SetActive(false);

    if (card.Skills.Ready != null) {
      foreach (int skillID in card.Skills.Ready) {
        SkillData skillData = Prop.propSkill.Get(skillID);
        if (skillData == null || skillData.SlotHide == null) {
          continue;
        }

        foreach (int battleSlot in skillData.SlotHide) {
          int flag_id = 0;
          switch (battleSlot) {
            case 3: flag_id = 2; break;
            case 4: flag_id = 1; break;
            case 1: flag_id = 25; break;
          }
          if (flag_id > 0) {
            // -1 marks the slot as blocked. CanPutSlotCard uses the same slot-to-flag mapping, so
            // both switches must change together.
            SetFlag2(flag_id, -1);
          }
        }
      }
    }

    // Hp is set before UpdateHp so that the delta is zero and no damage label appears for the
    // starting value.
    Hp = card.Args.Hp;
    UpdateHp(Hp, false);
    // Clears both bonuses without animation, which also rewrites the labels from the new Hp.
    UpdateExtraAttack(0, false);
    UpdateExtraDefense(0, false);
    supportExtAtk = 0;
    supportExtDef = 0;

    isActive = active;
  }

  int equipAtk;
  int equipDef;
  int extraAtk;
  int extraDef;
  int supportCid;
  public int supportExtAtk;
  public int supportExtDef;

  /// <summary>
  /// A cid above 0 equips that card on the weapon child; any other value unequips it. Returns the
  /// equipment's time for the caller to wait.
  /// </summary>
  public float UpdateWeapon(int cid) {
    float time = 0;
    var equ = transform.FindChild("RootObject/Mesh/Weapon").GetComponent<BattleEquipment>();
    if (cid > 0) {
      time = equ.Equip(cid);
    } else {
      time = equ.UnEquip();
    }

    return time;
  }

  public float UpdateSupport(int cid) {
    float time = 0;

    // Only a hero with isActive set takes support bonuses; any other hero returns 0 at once.
    if (!isActive) {
      return time;
    }

    if (cid == 0) {
      // A cid of 0 removes the current support's share. UpdateExtraAttack ignores a negative
      // result and leaves extraAtk as it was.
      UpdateExtraAttack(extraAtk - supportExtAtk, true);
      UpdateExtraDefense(extraDef - supportExtDef, true);
      supportExtAtk = 0;
      supportExtDef = 0;
      supportCid = 0;
    } else {
      // Putting the same support card twice changes nothing.
      if (supportCid == cid) {
        // the same support card put for two times
        return time;
      }
      supportCid = cid;
      // Assumes both the support card and the hero's own card exist in config; a null lookup
      // throws.
      var cardData = Prop.propCard.Get(cid);
      int asstType = cardData.Args.Support;
      int asstExtValue = cardData.Args.Hp;
      int asstMode = cardData.Args.Mode;
      int heroMode = Prop.propCard.Get(Cid).Args.Mode;
      // Type 2 grants attack and type 1 grants defense, using the card's Hp as the bonus. The
      // bonus doubles when the card's mode equals the hero's, e.g. Hp 3 of the same mode gives +6.
      // Other types return 0 but still record supportCid.
      switch (asstType) {
        case 2:
          if (asstMode == heroMode) {
            time = UpdateSupportAttack(2 * asstExtValue);
          } else {
            time = UpdateSupportAttack(asstExtValue);
          }
          break;
        case 1:
          if (asstMode == heroMode) {
            time = UpdateSupportDefense(2 * asstExtValue);
          } else {
            time = UpdateSupportDefense(asstExtValue);
          }
          break;
      }
    }

    return time;
  }

  public void UpdateSkill() {

  }

  /// <summary>
  /// Requires a Shake component on the hero object.
  /// </summary>
  void startShake(float time, Vector3 range) {
    var shake = gameObject.GetComponent<Shake>();
    shake.shakeTime = time;
    shake.shakeRange = range;
    shake.StartShake();
  }

  public void Shake(ShakeType type) {
    switch (type) {
      case ShakeType.DAMAGE: startShake(BattleField.DAMAGE_SHAKE_TIME, new Vector3(0.4f, 0.2f, 0.4f)); break;
      case ShakeType.DEATH: startShake(BattleField.DEATH_SHAKE_TIME, new Vector3(0.8f, 0.3f, 0.8f)); break;
      default: GLog.Error("shouldn't reach here."); break;
    }
  }

  /// <summary>
  /// OnDie invokes this by name, so renaming it breaks the delayed removal.
  /// </summary>
  public void Destroy() {
    Destroy(gameObject);
    effectMgr.PlayDieEffect(gameObject);
  }

  public void OnDie() {
    var card = Prop.propCard.Get(Cid);

    if (!string.IsNullOrEmpty(card.VoiceDie)) {
      Battle.Instance.battleField.voiceMgr.PlayHeroVoice(card.VoiceDie);
    } else {
      var key = card.Args.Sex == 2 ? string.Format("FemaleD{0}", Random.Range(1, MaxCommonVoice + 1)) : string.Format("MaleD{0}", Random.Range(1, MaxCommonVoice + 1));
      Battle.Instance.battleField.voiceMgr.PlayHeroVoice(key);
    }

    Shake(ShakeType.DEATH);
    // Removes the hero only once the death shake has finished.
    Invoke("Destroy", BattleField.DEATH_SHAKE_TIME);
  }

  public void OnDestroy() {

  }

  public void StartReviveEffect() {
    StartCoroutine(startReviveEffect());
  }

  /// <summary>
  /// The shake, die effect and revive effect play in sequence, each waiting the previous step's
  /// fixed duration. The hero object stays in place.
  /// </summary>
  IEnumerator startReviveEffect() {
    Shake(ShakeType.DEATH);
    yield return new WaitForSeconds(BattleField.DEATH_SHAKE_TIME);
    effectMgr.PlayDieEffect(gameObject);
    yield return new WaitForSeconds(BattleField.SFX_DEATH_TIME);
    effectMgr.PlayReviveEffect(gameObject);
  }

  public void OnDamage() {
    Shake(ShakeType.DAMAGE);
  }

  public void UpdateHp(int value, bool playScaleAnim = true) {
    // The delta is taken against the old Hp before anything changes, e.g. Hp 10 to 7 stores -3 and
    // shows the label at once.
    int delta = value - Hp;
    if (delta < 0) {
      DamageNum = delta;
      effectMgr.ShowDamageLabel(gameObject);
    }

    // With animation, the labels and Hp change only after DAMAGE_VALUE_DELAY_TIME; without it,
    // they change immediately.
    if (playScaleAnim) {
      StartCoroutine(updateHpAtkValue(value, playScaleAnim, BattleField.DAMAGE_VALUE_DELAY_TIME));
    } else {
      updateHpAtkValue(value, playScaleAnim);
    }
  }

  IEnumerator updateHpAtkValue(int hpValue, bool playScaleAnim, float delayTime) {
    yield return new WaitForSeconds(delayTime);
    updateHpAtkValue(hpValue, playScaleAnim);
  }

  void updateHpAtkValue(int hpValue, bool playScaleAnim) {
    hp.text = hpValue.ToString();
    // The attack label is the new hp plus all bonuses, e.g. hp 7, extra 2, equip 3, strike 0 shows
    // 12.
    attack.text = (hpValue + extraAtk + equipAtk + strikeAtk).ToString();

    if (playScaleAnim) {
      if (hpValue != Hp) {
        var hpScaleAnim = hp.GetComponent<ScaleAnim>();
        hpScaleAnim.Play();

        var atkScaleAnim = attack.GetComponent<ScaleAnim>();
        atkScaleAnim.Play();
      }
    }

    // Hp is assigned last so the scale check above can compare the new value with the old one.
    Hp = hpValue;
  }

  public IEnumerator UpdateAttackDelay(int value, bool playScaleAnim, float delayTime) {
    yield return new WaitForSeconds(delayTime);
    UpdateExtraAttack(value, playScaleAnim);
  }

  /// <summary>
  /// Always animates when the value changes and returns HP_ANIM_TIME in that case, otherwise 0.
  /// </summary>
  public float UpdateEquipAttack(int value) {
    float delayTime = 0;

    attack.text = (Hp + value + extraAtk).ToString();

    if (equipAtk != value) {
      var atkScaleAnim = attack.GetComponent<ScaleAnim>();
      atkScaleAnim.Play();

      delayTime += BattleField.HP_ANIM_TIME;
    }

    equipAtk = value;

    return delayTime;
  }

  public float UpdateExtraAttack(int value, bool playScaleAnim = true) {
    // A negative value is rejected: nothing changes and 0 is returned.
    if (value < 0) {
      return 0f;
    }

    float delayTime = 0;

    attack.text = (Hp + value + equipAtk).ToString();

    if (playScaleAnim) {
      if (extraAtk != value) {
        var atkScaleAnim = attack.GetComponent<ScaleAnim>();
        atkScaleAnim.Play();

        delayTime += BattleField.HP_ANIM_TIME;
      }
    }

    // extraAtk is stored after the label update so the change check compares against the old
    // bonus.
    extraAtk = value;

    return delayTime;
  }

  public IEnumerator UpdateDefenseDelay(int value, bool playScaleAnim, float delayTime) {
    yield return new WaitForSeconds(delayTime);
    UpdateExtraDefense(value, playScaleAnim);
  }

  public void UpdateEquipDefense(int value) {
    // The defense label is hidden when equipment plus extra defense is 0 or less. The new value is
    // stored last for the change check.
    defense.text = (value + extraDef).ToString();

    if (value + extraDef > 0) {
      defense.gameObject.SetActive(true);

      if (value != equipDef) {
        var defScaleAnim = defense.GetComponent<ScaleAnim>();
        defScaleAnim.Play();
      }
    } else {
      defense.gameObject.SetActive(false);
    }

    equipDef = value;
  }

  public void UpdateExtraDefense(int value, bool playScaleAnim = true) {
    // A negative value is rejected and nothing changes.
    if (value < 0) {
      return;
    }

    defense.text = (value + equipDef).ToString();

    if (value + equipDef > 0) {
      defense.gameObject.SetActive(true);

      if (playScaleAnim) {
        if (value != extraDef) {
          var defScaleAnim = defense.GetComponent<ScaleAnim>();
          defScaleAnim.Play();
        }
      }
    } else {
      defense.gameObject.SetActive(false);
    }

    extraDef = value;
  }

  public void Attack(AttackAnimType attackType) {
    playAttackAnim(attackType);
    // The shake strength is derived from the current Atk total.
    effectMgr.DeterminShakeLevel(Atk);
  }

  void playAttackAnim(AttackAnimType attackType) {
    if (isActive) {
      switch (attackType) {
        case AttackAnimType.OWN_SIDE:
          animation.Play("HeroFieldOwnAttackStrike");
          break;
        case AttackAnimType.BOTH_SIDE:
          animation.Play("HeroFieldOwnAttack");
          break;
      }
    } else {
      switch (attackType) {
        case AttackAnimType.OWN_SIDE:
          animation.Play("HeroFieldOppAttackStrike");
          break;
        case AttackAnimType.BOTH_SIDE:
          animation.Play("HeroFieldOppAttack");
          break;
      }
    }
  }

  public void ArmyAttack() {
    if (isActive) {
      army.animation.Play("HeroArmyOwnAttack");
    } else {
      army.animation.Play("HeroArmyOppAttack");
    }
    // ShineArmyMesh is invoked by name 0.1 s after the army clip starts.
    Invoke("ShineArmyMesh", 0.1f);
  }

  public void ArmyAttackDelay(float delayTime) {
    StartCoroutine(armyAttackDelay(delayTime));
  }

  IEnumerator armyAttackDelay(float delayTime) {
    yield return new WaitForSeconds(delayTime);
    ArmyAttack();
  }

  void ShineArmyMesh() {
    GEffectGenerator.Instantiate(army, effectMgr.getEffectPrefab("shine/shine_01"), true);
  }

  /// <summary>
  /// Returns a fixed 0.6 s for the caller to wait, independent of the clip length.
  /// </summary>
  public float PlayPutCardAnim() {
    if (isActive) {
      animation.Play("HeroFieldOwnPutcard");
    } else {
      animation.Play("HeroFieldOwnPutcard");
    }
    float time = 0.6f;
    return       time;
  }

  public void PlayAttackEffect() {
    // The last-play time is shared on the battle field, so this does nothing if any hero played an
    // attack effect within the last 0.5 s.
    if (Time.time - Battle.Instance.battleField.LastAttackSfxTime > 0.5f) {
      PlayAudio("Attack");
      effectMgr.PlayAttackEffect(gameObject);
      Battle.Instance.battleField.ShakeCameraElse(effectMgr.damageShake);
      Battle.Instance.battleField.LastAttackSfxTime = Time.time;
    }
  }

  public void PlayEnterFieldAudio() {
    PlayAudio("HeroEnterField");
    effectMgr.PlayPutCardEffect(gameObject);
  }

  public void UpdateAttackHpDef() {
    // Uses the same field-wide 0.5 s throttle, with its own timestamp.
    if (Time.time - Battle.Instance.battleField.LastAttackValueTime > 0.5f) {
      Battle.Instance.battleField.UpdateHeroAttackHpDef();
      Battle.Instance.battleField.LastAttackValueTime = Time.time;
    }
  }

  /// <summary>
  /// Returns the active skill marker whose card skill list contains skillID, checking pre-fight
  /// before dead. Returns null when there is no card, no match, or the marker is hidden.
  /// </summary>
  public GameObject GetSkillObject(int skillID) {
    var card = Prop.propCard.Get(Cid);
    if (card == null) {
      return null;
    }

    var offenstive = transform.Find("RootObject/SkillPreFight").gameObject;
    var defensive = transform.Find("RootObject/SkillDead").gameObject;

    if (offenstive.activeSelf && card.Skills.PreFight != null) {
      foreach (int id in card.Skills.PreFight) {
        if (id == skillID) {
          return offenstive;
        }
      }
    }

    if (defensive.activeSelf && card.Skills.Dead != null) {
      foreach (int id in card.Skills.Dead) {
        if (id == skillID) {
          return defensive;
        }
      }
    }

    return null;
  }

  public int GetFlag2(int flag) {
    if (!flags2.ContainsKey(flag)) {
      return 0;
    }
    return (int)flags2[flag];
  }

  public void SetFlag2(int flag, int value) {
    flags2[flag] = value;
  }

  public void ClearFlag2() {
    flags2.Clear();
  }

  public int GetFlag3(int flag) {
    if (!flags3.ContainsKey(flag)) {
      return 0;
    }
    return (int)flags3[flag];
  }

  public void SetFlag3(int flag, int value) {
    flags3[flag] = value;
  }

  public void ClearFlag3() {
    flags3.Clear();
  }

  /// <summary>
  /// Returns false when the hero has no card or the slot's flag is -1. Slots other than 1, 3 and 4
  /// are allowed whenever the card exists.
  /// </summary>
  public bool CanPutSlotCard(int battleSlot) {
    var card = Prop.propCard.Get(Cid);
    if (card == null) {
      return false;
    }

    int flag_id = 0;
    switch (battleSlot) {
      case 3: flag_id = 2; break;
      case 4: flag_id = 1; break;
      case 1: flag_id = 25; break;
    }
    if (flag_id > 0) {
      if (GetFlag2(flag_id) == -1) {
        return false;
      }
    }

    return true;
  }

  /// <summary>
  /// Sets the bonus as an absolute value; a value of 0 or less returns 0 and changes nothing. The
  /// effect runs first, and extraAtk changes only after the effect's delay, so the returned time
  /// covers the effect plus the label animation.
  /// </summary>
  public float SetExtraAttack(int value) {
    if (value <= 0) {
      return 0f;
    }

    var delayTime = effectMgr.SetExtraAtkEffect(new BattleEffectMgr.EffectArgument(652015827, value, 0, 0, 0), gameObject, gameObject);
    StartCoroutine(UpdateAttackDelay(value, true, delayTime));

    return delayTime + BattleField.HP_ANIM_TIME;
  }

  public float AddExtraAttack(int value) {
    // Adds to extraAtk as it is now; a SetExtraAttack that has not landed yet is not counted.
    return SetExtraAttack(extraAtk + value);
  }

  // "extAtk = extAtk - asstExtAtk + value"
  // need to make sure that after this change, extAtk won't be <= 0
  public float UpdateSupportAttack(int value) {
    // Example: extraAtk 5 that includes a support of 2, with a new support of 6, gives 5 - 2 + 6 =
    // 9. The error is only logged; supportExtAtk is overwritten even when SetExtraAttack ignores
    // the result.
    if (extraAtk - supportExtAtk + value <= 0) {
      GLog.Error("after UpdateSupportAttack, hero's extAtk <= 0.");
    }

    float delayTime = SetExtraAttack(extraAtk - supportExtAtk + value);
    supportExtAtk = value;

    return delayTime;
  }

  /// <summary>
  /// Waits for the first call's returned time so the second add reads extraAtk after the first
  /// value has landed.
  /// </summary>
  public IEnumerator AddExtraAttackTwice(int value1, int value2) {
    float delayTime = AddExtraAttack(value1);
    yield return new WaitForSeconds(delayTime);
    AddExtraAttack(value2);
  }

  /// <summary>
  /// Shows the text panel, applies the defense 0.5 s later, and returns a fixed 1.3 s plus the
  /// label animation time.
  /// </summary>
  public float SetExtraDefenseWithText(int value) {
    BattleHeroTextPanel.Show(IsActive, BattleHeroTextPanel.ContentType.YI_YI_DAI_LAO);
    StartCoroutine(setExtraDefenseDelay(value, 0.5f));
    return (1.3f + BattleField.HP_ANIM_TIME);
  }

  /// <summary>
  /// Mirrors SetExtraAttack: a value of 0 or less is ignored, and extraDef changes only after the
  /// effect's delay.
  /// </summary>
  public float SetExtraDefense(int value) {
    if (value <= 0) {
      return 0f;
    }

    var delayTime = effectMgr.SetExtraDefEffect(new BattleEffectMgr.EffectArgument(1769071262, value, 0, 0, 0), gameObject, gameObject);

    StartCoroutine(UpdateDefenseDelay(value, true, delayTime));

    return delayTime + BattleField.HP_ANIM_TIME;
  }

  IEnumerator setExtraDefenseDelay(int value, float delayTime) {
    yield return new WaitForSeconds(delayTime);
    SetExtraDefense(value);
  }

  public float AddExtraDefense(int value) {
    return SetExtraDefense(extraDef + value);
  }

  // "extDef = extDef - asstExtDef + value"
  // need to make sure that after this change, extDef won't be <= 0
  public float UpdateSupportDefense(int value) {
    // Same arithmetic as UpdateSupportAttack, e.g. extraDef 4 with an old support of 4 and a new
    // one of 2 gives 2. The error is only logged.
    if (extraDef - supportExtDef + value <= 0) {
      GLog.Error("after UpdateSupportDefense, hero's extDef <= 0.");
    }

    float delayTime = SetExtraDefense(extraDef - supportExtDef + value);
    supportExtDef = value;

    return delayTime;
  }

  /// <summary>
  /// Waits between the two adds so the second one builds on the first.
  /// </summary>
  public IEnumerator AddExtraDefenseTwice(int value1, int value2) {
    float delayTime = AddExtraDefense(value1);
    yield return new WaitForSeconds(delayTime);
    AddExtraDefense(value2);
  }
}
