/*
 * Runs the 3D battle scene: it shows a countdown or loading panel, loads the card, field and UI
 * prefabs asynchronously, caches its anchor transforms, and only after loading finishes lets
 * Update tick the battle and turn touch releases into card clicks. Battle steps call in to put
 * hero, support, equipment and magic cards on the field, and to play attacks, skills and effects.
 * Most of these calls return a duration in seconds that the caller can wait on. Per-side state is
 * kept in two-element arrays indexed by Own and Opp, where isActive true selects Own. Put-card
 * coroutines report back through Battle.Instance.FinishStep once their animation time has passed,
 * and UpdateFieldStatus rebuilds one side from a desk snapshot.
 */
using UnityEngine;
using System.Collections;
using JaldeLio;
using JaldeLio.Table;
using RaceCmd;

public class BattleField : MonoBehaviour
{
    #region Static Const
    /// <summary>
    /// Side indices into every two-element array below: isActive true maps to Own (0), false to Opp
    /// (1).
    /// </summary>
    private const int Own = 0;
    private const int Opp = 1;

    /// <summary>
    /// Animation timings in seconds that the methods below return or add up as wait times for the
    /// caller. They are static and writable, so changing one affects every BattleField.
    /// </summary>
    public static float ATTACK_TOTAL_TIME = 1.5f;
    public static float DAMAGE_SHAKE_TIME = 0.7f;
    public static float DEATH_SHAKE_TIME = 0.5f;
    public static float DEATH_REMOVE_CARD = 1.5f;
    public static float SET_HERO_HP_TIME = 1.0f;
    public static float ARROW_ATTACK_TIME = 0.5f;
    public static float FIRE_ATTACK_TIME = 1.5f;
    public static float HP_ANIM_TIME = 0.5f;
    public static float DEATH_TIME = 1.0f;
    public static float SFX_DEATH_TIME = 1.0f;
    public static float REVIVE_TIME = 1.5f;
    public static float SFX_HEAL_TIME = 1.5f;
    public static float SFX_SHIELD_TIME = 1.0f;
    public static float SFX_MSHIELD_TIME = 1.0f;
    public static float SFX_KUANGBAO_TIME = 0.6f;
    public static float DAMAGE_VALUE_DELAY_TIME = 0.3f;
    public static float ADD_HP_LABEL_DELAY_TIME = 0.8f;
    #endregion

    #region Prefabs
    /// <summary>
    /// Indexed by the card material from GameConfig.CardData.GetCardMaterial. LoadCardPrefabs fills
    /// the entries as 0 copper, 1 silver, 2 gold, so a material outside 0..2 has no prefab.
    /// </summary>
    private GameObject[] heroFieldPrefabs = new GameObject[3];
    private GameObject magicPrefab;
    private GameObject flagPrefab;
    #endregion

    #region Transform Reference
    /// <summary>
    /// Anchors that Start finds by child name. Spawned hero, magic and flag objects are parented to
    /// them with identity local transforms.
    /// </summary>
    private Transform[] heroFieldTransform = new Transform[2];
    private Transform[] magicTransform = new Transform[2];
    private Transform[] flagTransform = new Transform[2];
    private Transform[] heroCardSfxTransform = new Transform[2];
    #endregion

    #region Component Reference
    /// <summary>
    /// Cards currently on the field for each side, where null means the slot is empty. Attack,
    /// attack, Sfx and UpdateHeroAttackHpDef index both heroes directly, so they expect both to be
    /// present.
    /// </summary>
    private BattleHero[] heros = new BattleHero[2];
    private BattleMagic[] magics = new BattleMagic[2];
    private BattleFlag[] flags = new BattleFlag[2];
    #endregion
    private BattleMain battleMain;

    /// <summary>
    /// The "ShowDetailCard" object under the first touch on the previous processed frame. Update
    /// compares the current frame against it to detect a release.
    /// </summary>
    private GameObject lastHitObject;

    public BattleEffectMgr effectMgr;
    public VoiceMgr voiceMgr;
    /// <summary>
    /// One-shot flag that SetHeroHp reads and clears through Battle.Instance.battleField.
    /// </summary>
    [HideInInspector]public bool AOE_Flag = false;
    /// <summary>
    /// Set true only at the end of OnBattleLoadingDone. Until then Update does nothing.
    /// </summary>
    private bool loadDone = false;
    public bool LoadFinished { get { return loadDone; } }
    public float LastAttackSfxTime { get; set; }
    public float LastAttackValueTime { get; set; }
    public bool[] putCardFinished;
    /// <summary>
    /// Static world y of the own hero field anchor, set once in Start and shared through the class.
    /// </summary>
    public static float groundHeight;
    #region UnityMethod
    void Awake()
    {
        // Releases assets that nothing references anymore before this scene starts its own loads.
        Resources.UnloadUnusedAssets();
        LastAttackSfxTime = 0.0f;
        LastAttackValueTime = 0.0f;
        putCardFinished = new bool[2];
        loadDone = false;
    }

    /// <summary>
    /// Unity runs this Start as a coroutine. In a normal start, the panel's completion callback
    /// (OnProgressFinish) ends loading, and that can happen in parallel with the loads below. When
    /// recovering a fight, no panel is created, so loading is finished here instead, through
    /// doneAtEnd. The prefabs, field and UI are loaded before the transform lookups and before
    /// Battle.Instance is reset and told the scene is ready.
    /// </summary>
    IEnumerator Start()
    {
        bool doneAtEnd = false;
        // LoadResource
        if (!Battle.Instance.inFightRecover)
        {
            // PvP matching shows a countdown panel. Every other start shows a loading panel with a
            // 3.5 second progress time. Both call OnProgressFinish when they complete.
            if (MainContainer.pvpMatching)
            {
                BattleCountDownPanel.Create(OnProgressFinish);
            }
            else
            {
                BattleLoadingPanel.Create(3.5f, OnProgressFinish);
            }
            // Keeps the panel on screen for 0.8 seconds before the loads begin.
            yield return new WaitForSeconds(0.8f);
        }
        else
        {
            // Recovery path: the black cover panel is made modal and a hint text is shown instead
            // of a progress panel.
            FindObjectOfType<BlackCoverPanel>().GetComponent<UITopPanel>().SetToModal(true);
            HintContainer.Create(GameConfig.Prop.GetText(21018));
            doneAtEnd = true;
        }
        yield return StartCoroutine(LoadCardPrefabs());

        // Create field
        yield return StartCoroutine(LoadField());

        yield return StartCoroutine(LoadUI());
        yield return new WaitForSeconds(0.3f);

        // The reset happens only after the UI prefab from LoadUI is in the scene.
        Battle.Instance.ResetForNewBattle();
        // Looked up after LoadUI has added the BattleMainContainer prefab. The slot panels used by
        // the card methods are read through this reference.
        battleMain = (BattleMain)FindObjectOfType(typeof(BattleMain));

        // get transform reference
        heroFieldTransform[Own] = transform.Find("OwnHeroField");
        heroFieldTransform[Opp] = transform.Find("OppHeroField");

        magicTransform[Own] = transform.Find("OwnMagic");
        magicTransform[Opp] = transform.Find("OppMagic");

        flagTransform[Own] = transform.Find("OwnFlag");
        flagTransform[Opp] = transform.Find("OppFlag");

        heroCardSfxTransform[Own] = transform.Find("OwnHeroCardSfx");
        heroCardSfxTransform[Opp] = transform.Find("OppHeroCardSfx");

        effectMgr = (BattleEffectMgr)FindObjectOfType(typeof(BattleEffectMgr));
        voiceMgr = (VoiceMgr)FindObjectOfType(typeof(VoiceMgr));

        // Taken from the own hero anchor, which is found just above.
        groundHeight = heroFieldTransform[Own].position.y;

        // Only on recovery does Start wait for OnBattleLoadingDone before OnSceneLoadDone. In a
        // normal start, OnSceneLoadDone can run while the loading panel is still counting.
        if (doneAtEnd)
        {
            yield return StartCoroutine(OnBattleLoadingDone());
        }
        Battle.Instance.OnSceneLoadDone();
    }

    /// <summary>
    /// Completion callback given to the loading and countdown panels.
    /// </summary>
    void OnProgressFinish()
    {
        StartCoroutine(OnBattleLoadingDone());
    }

    /// <summary>
    /// True when every DelayActive in the scene reports done. It is also true when there are none.
    /// </summary>
    bool checkDelayActiveDone()
    {
        DelayActive[] das = (DelayActive[])FindObjectsOfType(typeof(DelayActive));
        foreach (DelayActive d in das)
        {
            if (!d.done) return false;
        }
        return true;
    }

    /// <summary>
    /// Polls once per frame until all DelayActive objects are done, then removes whichever loading
    /// or countdown panel exists, starts the looping battle music, and sets loadDone so that Update
    /// begins.
    /// </summary>
    IEnumerator OnBattleLoadingDone()
    {
        // wait until all entities done
        while (!checkDelayActiveDone())
        {
            yield return null;
        }
        BattleLoadingPanel loading = BattleLoadingPanel.GetInstance();
        if (loading != null)
        {
            NGUITools.Destroy(loading.gameObject);
        }
        BattleCountDownPanel countDown = (BattleCountDownPanel)FindObjectOfType(typeof(BattleCountDownPanel));
        if (countDown != null) NGUITools.Destroy(countDown.gameObject);
        ((BGMusic)FindObjectOfType(typeof(BGMusic))).PlayMusic(BGMusic.MusicIndex.Battle, true);
        loadDone = true;
    }

    /// <summary>
    /// A card click fires on release. When no finger is down and the previous processed frame had a
    /// "ShowDetailCard" object under touch 0, that object's BattleHero or BattleFlag gets OnClick.
    /// Example: the finger rests on a hero for frames 1–3, so lastHitObject is the hero. On frame 4
    /// touchCount is 0, hitObj is null, and the hero's OnClick runs. If the finger slides off the
    /// card before lifting, hitObj becomes null while still touching, so nothing fires.
    /// </summary>
    void Update()
    {
        if (!loadDone) return;

        Battle.Instance.Update();
        // Returning here while NGUI has a hovered object skips the assignment at the end, so
        // lastHitObject keeps its old value across those frames.
        if (UICamera.hoveredObject != null) return;

        GameObject hitObj = null;
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            Ray ray = Camera.main.ScreenPointToRay(touch.position);
            RaycastHit hit;
            // Only objects tagged "ShowDetailCard" count as hits. Any other collider leaves hitObj
            // null.
            if (Physics.Raycast(ray, out hit) && hit.transform.tag == "ShowDetailCard")
            {
                hitObj = hit.transform.gameObject;
            }
        }
        if (hitObj == null && lastHitObject != null && Input.touchCount == 0)
        {
            BattleHero hero = lastHitObject.GetComponent<BattleHero>();
            if (hero != null)
            {
                hero.OnClick();
            }
            BattleFlag flag = lastHitObject.GetComponent<BattleFlag>();
            if (flag != null)
            {
                flag.OnClick();
            }
        }
        lastHitObject = hitObj;
    }

    private void AdjustForDevice()
    {
        Vector3 pos = Camera.main.transform.localPosition;
        float adjust = 0.0f;
        switch (GameSetting.DeviceAspect)
        {
            case GameSetting.Level.HIGH:
                adjust = 5.7f;
                break;
            case GameSetting.Level.MID:
                adjust = 1.9f;
                break;
        }
        pos.y += adjust;
        Camera.main.transform.localPosition = pos;
    }

    #endregion
    /// <summary>
    /// Loads the prefabs one after another, waiting on each ResourceRequest. A missing path leaves
    /// its field null through the as cast.
    /// </summary>
    IEnumerator LoadCardPrefabs()
    {
        ResourceRequest request = Resources.LoadAsync("Prefabs/Battle/Hero_Field_Copper");
        yield return request;
        heroFieldPrefabs[0] = request.asset as GameObject;

        request = Resources.LoadAsync("Prefabs/Battle/Hero_Field_Silver");
        yield return request;
        heroFieldPrefabs[1] = request.asset as GameObject;

        request = Resources.LoadAsync("Prefabs/Battle/Hero_Field_Gold");
        yield return request;
        heroFieldPrefabs[2] = request.asset as GameObject;

        request = Resources.LoadAsync("Prefabs/Battle/Magic_Field");
        yield return request;
        magicPrefab = request.asset as GameObject;

        request = Resources.LoadAsync("Prefabs/Battle/Flag_Field");
        yield return request;
        flagPrefab = request.asset as GameObject;
    }

    /// <summary>
    /// Adds the battle UI container under the top NGUI root once its asynchronous load completes.
    /// </summary>
    IEnumerator LoadUI()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        ResourceRequest request = Resources.LoadAsync("Prefabs/UI/Battle/BattleMainContainer");
        yield return request;
        NGUITools.AddChild(root.gameObject, request.asset as GameObject);
    }

    /// <summary>
    /// Picks the field prefab name by battle type, in this order: PVE stage table, drill table,
    /// race room mode table, a fixed "JuLu" field for fame battles, and otherwise the match table,
    /// always keyed by Battle.FieldId.
    /// </summary>
    IEnumerator LoadField()
    {
        Battle battle = Battle.Instance;
        int stageId = battle.FieldId;
        string fieldPath = string.Empty;
        if (battle.IsPVE)
        {
            fieldPath = string.Format("Prefabs/Battle/Field_{0}", GameConfig.Prop.propStage.Get(stageId).Field);
        }
        else if (battle.IsDrill)
        {
            fieldPath = string.Format("Prefabs/Battle/Field_{0}", GameConfig.Prop.propDrill.Get(stageId).Field);
        }
        else if (battle.IsRace)
        {
            // A race room is taken from joiningData first, then from other rooms by serial, then
            // from own rooms by serial.
            RaceRoom room = null;
            if (RaceRoomMgr.Instance.joiningData != null)
            {
                room = RaceRoomMgr.Instance.joiningData;
            }
            else
            {
                room = RaceRoomMgr.Instance.GetOtherRoomBySn(stageId);
                if (room == null)
                {
                    room = RaceRoomMgr.Instance.GetSelfRoomBySn(stageId);
                }
            }
            int roomMode = room.mode;
            fieldPath = string.Format("Prefabs/Battle/Field_{0}", GameConfig.Prop.propRoom2.Get(roomMode).Field);
        }
        else if (battle.IsFame)
        {
            fieldPath = string.Format("Prefabs/Battle/Field_{0}", "JuLu");
        }
        else
        {
            fieldPath = string.Format("Prefabs/Battle/Field_{0}", GameConfig.Prop.propMatch.Get(stageId).Field);
        }
        ResourceRequest request = Resources.LoadAsync(fieldPath);
        yield return request;
        // Unity resumes a coroutine that yields a non-instruction object on the next frame, so
        // this instantiates the field and waits one frame.
        yield return Instantiate((GameObject)request.asset);
    }

    /// <summary>
    /// Removes the card in a slot. Slot 1 is support, 2 is hero, 3 is equipment and 4 is magic.
    /// Only the hero slot returns a duration (DEATH_TIME). For the hero slot, the shortcut is
    /// removed after DEATH_REMOVE_CARD through ClearHeroCard, while the die animation plays. For
    /// the other slots, the shortcut is removed at once.
    /// </summary>
    public float DelCard(bool isActive, int slot)
    {
        float duration = 0.0f;
        int side = isActive ? Own : Opp;

        if (slot == 2)
        {
            StartCoroutine(ClearHeroCard(isActive));
        }
        else
        {
            // remove shortcut card
            if (isActive)
            {
                battleMain.ownSlotPanel.DestroyShortcutBySlot(slot);
            }
            else
            {
                battleMain.oppSlotPanel.DestroyShortcutBySlot(slot);
            }
        }

        switch (slot)
        {
            case 2:
                duration += DEATH_TIME;
                // Dereferences the hero without a null check, so slot 2 expects a hero on the
                // field.
                heros[side].OnDie();
                heros[side] = null;
                break;
            case 4:
                if (magics[side] != null)
                {
                    magics[side].OnRemove();
                    magics[side] = null;
                }
                break;
            case 1:
                // After the shortcut is destroyed, the hero's support display is refreshed from
                // whatever the panel now holds in slot 1. Slot 3 is refreshed the same way for
                // equipment.
                UpdateSupport(isActive);
                break;
            case 3:
                UpdateEquipment(isActive);
                break;
        }

        return duration;
    }

    /// <summary>
    /// Spawns the hero from the slot 2 shortcut, and only when that side has no hero and a shortcut
    /// exists. Otherwise the coroutine ends without calling finishPutCardStep. The shortcut's
    /// material selects the copper, silver or gold prefab. An opponent's leader card instead uses
    /// the material for the opponent's level.
    /// </summary>
    public IEnumerator HeroCardEnterField(bool isActive)
    {
        int side = isActive ? Own : Opp;
        BattleCardSlotPanel slotPanel = isActive ? battleMain.ownSlotPanel : battleMain.oppSlotPanel;
        UIShortcutCardBattle heroShortcut = slotPanel.GetShortcutBySlot(2);

        if (heros[side] == null && heroShortcut != null)
        {
            int cardId = heroShortcut.CardId;
            int material = GameConfig.CardData.GetCardMaterial(cardId);
            if (!isActive && heroShortcut.IsLeaderCard)
                material = GameConfig.Prop.GetLeaderCardMaterial(Battle.Instance.oppInfo.Level);
            GameObject heroObject = (GameObject)Instantiate(heroFieldPrefabs[material]);
            Transform initTransform = heroFieldTransform[side];
            heroObject.transform.parent = initTransform;
            heroObject.transform.localPosition = Vector3.zero;
            heroObject.transform.localRotation = Quaternion.identity;
            heroObject.transform.localScale = Vector3.one;
            BattleHero hero = heroObject.GetComponent<BattleHero>();
            heros[side] = hero;
            if (isActive)
            {
                hero.OnEnterField(cardId, isActive, true);
            }
            else
            {
                hero.OnEnterField(cardId, isActive, true);
            }
            if (side == Opp)
            {
                // Turns the opponent's "Shoot" child 180 degrees about y so that it faces the
                // other side.
                heros[side].transform.FindChild("Shoot").rotation = Quaternion.Euler(0, 180.0f, 0);
            }
            effectMgr.PlayCardEnterFieldEffect(heros[side].gameObject);

            // The step is reported finished only after the put-card animation duration has passed.
            float duration = heros[side].PlayPutCardAnim();
            yield return new WaitForSeconds(duration);
            finishPutCardStep(isActive);
        }
    }

    /// <summary>
    /// Reports the PUTCARD step for this side as finished to Battle.Instance.
    /// </summary>
    void finishPutCardStep(bool isActive)
    {
        Battle.Instance.FinishStep(BattleStep.Step.PUTCARD, isActive);
    }

    public IEnumerator SupportCardEnterField(bool isActive)
    {
        float duration = UpdateSupport(isActive);
        yield return new WaitForSeconds(duration);
        finishPutCardStep(isActive);
    }

    /// <summary>
    /// Refreshes the hero's support from the slot 1 shortcut and passes 0 when the slot is empty.
    /// Returns the hero's animation time, or 0 when the side has no hero.
    /// </summary>
    public float UpdateSupport(bool isActive)
    {
        float duration = 0.0f;
        int side = isActive ? Own : Opp;
        BattleCardSlotPanel slotPanel = isActive ? battleMain.ownSlotPanel : battleMain.oppSlotPanel;
        if (heros[side] != null)
        {
            int cardId = 0;
            UIShortcutCardBattle supportShortcut = slotPanel.GetShortcutBySlot(1);
            if (supportShortcut != null)
            {
                cardId = supportShortcut.CardId;
            }
            duration = heros[side].UpdateSupport(cardId);
        }

        return duration;
    }

    public IEnumerator EquipmentCardEnterField(bool isActive)
    {
        float duration = UpdateEquipment(isActive);
        yield return new WaitForSeconds(duration);
        finishPutCardStep(isActive);
    }

    /// <summary>
    /// Same pattern as UpdateSupport, but for the weapon from the slot 3 shortcut, through
    /// BattleHero.UpdateWeapon.
    /// </summary>
    public float UpdateEquipment(bool isActive)
    {
        float duration = 0.0f;
        int side = isActive ? Own : Opp;
        BattleCardSlotPanel slotPanel = isActive ? battleMain.ownSlotPanel : battleMain.oppSlotPanel;
        if (heros[side] != null)
        {
            int cardId = 0;
            UIShortcutCardBattle weaponShortcut = slotPanel.GetShortcutBySlot(3);
            if (weaponShortcut != null)
            {
                cardId = weaponShortcut.CardId;
            }
            duration = heros[side].UpdateWeapon(cardId);
        }

        return duration;
    }

    /// <summary>
    /// Spawns the magic card from the slot 4 shortcut only when none is on the field. It waits a
    /// fixed 0.5 seconds rather than an animation length before reporting the step. When nothing is
    /// spawned, no step is reported.
    /// </summary>
    public IEnumerator MagicEnterField(bool isActive)
    {
        float duration = 0.0f;
        int side = Own;
        BattleCardSlotPanel slotPanel = battleMain.ownSlotPanel;
        if (!isActive)
        {
            side = Opp;
            slotPanel = battleMain.oppSlotPanel;
        }
        UIShortcutCardBattle magicShortcut = slotPanel.GetShortcutBySlot(4);

        if (magics[side] == null && magicShortcut != null)
        {
            int cardId = magicShortcut.CardId;
            GameObject magicObject = (GameObject)Instantiate(magicPrefab);
            Transform initTransform = magicTransform[side];
            magicObject.transform.parent = initTransform;
            magicObject.transform.localPosition = Vector3.zero;
            magicObject.transform.localRotation = Quaternion.identity;
            magicObject.transform.localScale = Vector3.one;
            BattleMagic magic = magicObject.GetComponent<BattleMagic>();
            if (isActive)
            {
                magic.UpdateInfo(cardId, isActive);
            }
            else
            {
                magic.UpdateInfo(cardId, isActive);
            }
            magics[side] = magic;
            magics[side].PlayPutCardAnim();

            duration = 0.5f;
            yield return new WaitForSeconds(duration);
            finishPutCardStep(isActive);
        }
    }

    /// <summary>
    /// Each side keeps at most one flag object. It is created on first use and afterwards only gets
    /// its round and a new skill.
    /// </summary>
    public void ShowBattleFlag(bool isActive, int round, int skill)
    {
        int side = isActive ? Own : Opp;
        BattleFlag flag = flags[side];
        if (flag == null)
        {
            GameObject flagObject = (GameObject)Instantiate(flagPrefab);
            Transform initTransform = flagTransform[side];
            flagObject.transform.parent = initTransform;
            flagObject.transform.localPosition = Vector3.zero;
            flagObject.transform.localRotation = Quaternion.identity;
            flagObject.transform.localScale = Vector3.one;
            flag = flagObject.GetComponent<BattleFlag>();
            flags[side] = flag;
        }
        flag.Round = round;
        flag.OnShow(skill);
    }

    public bool IsHeroOnField(bool isActive)
    {
        int side = isActive ? Own : Opp;
        return (heros[side] != null);
    }

    /// <summary>
    /// True only when both sides have a hero.
    /// </summary>
    public bool IsHerosOnField()
    {
        return (heros[Own] != null) && (heros[Opp] != null);
    }

    public BattleHero GetHero(bool isActive)
    {
        int side = isActive ? Own : Opp;
        return heros[side];
    }

    /// <summary>
    /// Applies the hp with animation and normally returns SET_HERO_HP_TIME (1.0 s). When AOE_Flag
    /// is set, it clears the flag and returns 0, so only the first call after the flag was raised
    /// skips the wait.
    /// </summary>
    public float SetHeroHp(bool isActive, int value)
    {
        int side = isActive ? Own : Opp;
        heros[side].UpdateHp(value, true);
        if (Battle.Instance.battleField.AOE_Flag)
        {
            Battle.Instance.battleField.AOE_Flag = false;
            return 0;
        }
        return SET_HERO_HP_TIME;
    }

    /// <summary>
    /// Removes the hero object at once, with no death animation and no duration. MagicBackToCard
    /// does the same for magic.
    /// </summary>
    public void HeroBackToCard(bool isActive)
    {
        int side = isActive ? Own : Opp;
        BattleHero hero = heros[side];
        if (hero != null)
        {
            Destroy(hero.gameObject);
            heros[side] = null;
        }
    }

    public void MagicBackToCard(bool isActive)
    {
        int side = isActive ? Own : Opp;
        BattleMagic magic = magics[side];
        if (magic != null)
        {
            Destroy(magic.gameObject);
            magics[side] = null;
        }
    }

    /// <summary>
    /// Waits DEATH_REMOVE_CARD (1.5 s), longer than DEATH_TIME, before removing the hero shortcut
    /// from that side's panel.
    /// </summary>
    private IEnumerator ClearHeroCard(bool isActive)
    {
        yield return new WaitForSeconds(DEATH_REMOVE_CARD);
        if (isActive)
        {
            battleMain.ownSlotPanel.DestroyShortcutBySlot(2);
        }
        else
        {
            battleMain.oppSlotPanel.DestroyShortcutBySlot(2);
        }
    }

    /// <summary>
    /// Returns 0 when there is no hero or the value equals the current ExtraAtk. A positive value
    /// goes through SetExtraAttack. Zero or negative goes through animated UpdateExtraAttack. In
    /// both cases supportExtAtk is then cleared.
    /// </summary>
    public float SetHeroExtraAttack(bool isActive, int value)
    {
        float duration = 0.0f;
        int side = isActive ? Own : Opp;
        BattleHero hero = heros[side];
        if (hero != null)
        {
            if (value == hero.ExtraAtk)
            {
                return duration;
            }
            if (value > 0)
            {
                duration += hero.SetExtraAttack(value);
            }
            else
            {
                duration += (hero.UpdateExtraAttack(value, true));
            }
            hero.supportExtAtk = 0;
        }
        return duration;
    }

    /// <summary>
    /// Same rules as SetHeroExtraAttack, for defense. With type 2 and a positive value, a text
    /// panel is also shown and the text variant is used. A non-positive value always costs
    /// HP_ANIM_TIME (0.5 s), and supportExtDef is cleared afterwards.
    /// </summary>
    public float SetHeroExtraDefense(bool isActive, int value, int type)
    {
        float duration = 0.0f;
        int side = isActive ? Own : Opp;
        BattleHero hero = heros[side];
        if (hero != null)
        {
            if (value == hero.ExtraDef)
            {
                return duration;
            }
            if (value > 0)
            {
                if (type == 2)
                {
                    BattleHeroTextPanel.Show(hero.IsActive, BattleHeroTextPanel.ContentType.BING_ZHONG_KE_ZHI);
                    duration += hero.SetExtraDefenseWithText(value);
                }
                else
                {
                    duration += hero.SetExtraDefense(value);
                }
            }
            else
            {
                hero.UpdateExtraDefense(value, true);
                duration += HP_ANIM_TIME;
            }
            hero.supportExtDef = 0;
        }
        return duration;
    }

    /// <summary>
    /// Toggles the child named "DarkMask". HideMask turns it back off.
    /// </summary>
    public void ShowMask()
    {
        transform.Find("DarkMask").gameObject.SetActive(true);
    }

    public void HideMask()
    {
        transform.Find("DarkMask").gameObject.SetActive(false);
    }

    /// <summary>
    /// The attacker comes from isActive. The target side comes from bid: when bid equals the own
    /// player's Pid the target is Own, otherwise Opp. An empty side passes a null object to
    /// DoEffect. The effect's duration is returned.
    /// </summary>
    public float Fire(bool isActive, int bid, int slot, int step, int effect, int skill, int earg1, int earg2, int round)
    {
        int side;
        int side2;
        side = isActive ? Own : Opp;
        side2 = (Battle.Instance.ownInfo.Pid == bid) ? Own : Opp;
        BattleHero attacker = heros[side];
        BattleHero taker = heros[side2];
        GameObject attackerObj = null;
        GameObject actorObj = null;
        if (attacker != null)
        {
            attackerObj = attacker.gameObject;
        }
        if (taker != null)
        {
            actorObj = taker.gameObject;
        }

        return effectMgr.DoEffect(new BattleEffectMgr.EffectArgument(effect, earg1, earg2, skill, step), attackerObj, actorObj);
    }

    /// <summary>
    /// Stores the hp and defense that each hero should reach after the hit. A value of -1 means no
    /// change, and UpdateHeroAttackHpDef later skips it. If a strike follow-up was recorded by the
    /// previous attack and hp comes in as -1, the target's current Hp is used instead. Both
    /// strikeAtk values are then cleared. The coroutine is started with a delay of 0, so the caller
    /// always gets ATTACK_TOTAL_TIME (1.5 s).
    /// </summary>
    public float Attack(bool isActive, int bid, int ownHp, int oppHp, int ownDef, int oppDef, bool strike)
    {
        GLog.Log(string.Format("[ATTACK] isActive({0}) bid({1}) ownHp({2}) oppHp({3})", isActive, bid, ownHp, oppHp));
        heros[0].attackHp = ownHp;
        heros[0].attackDef = ownDef;
        heros[1].attackHp = oppHp;
        heros[1].attackDef = oppDef;

        if (heros[0].strikeAtk > 0 && ownHp == -1)
        {
            heros[0].attackHp =
                heros[0].Hp;
        }

        if (heros[1].strikeAtk > 0 && oppHp == -1)
        {
            heros[1].attackHp =
                heros[1].Hp;
        }

        heros[0].strikeAtk = 0;
        heros[1].strikeAtk = 0;
        float duration = 0.0f;
        StartCoroutine(attack(isActive, bid, strike, duration));
        return duration + ATTACK_TOTAL_TIME;
    }

    /// <summary>
    /// When isActive and bid is 0, only the own hero attacks and the shake follows its Atk. When
    /// isActive and bid is nonzero, both heroes attack and the shake follows the larger Atk. When
    /// not active, the opponent attacks alone. A strike that leaves the target alive, with no
    /// "ZhuiJi" effect yet on the attacker, records the pending damage as the target's strikeAtk.
    /// For example, Hp 30 and attackHp 18 give strikeAtk 12, which the next Attack call reads.
    /// </summary>
    IEnumerator attack(bool isActive, int bid, bool strike, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        int ownAtk = heros[0].Atk;
        int oppAtk = heros[1].Atk;
        if (isActive)
        {
            if (bid == 0)
            {
                heros[0].Attack(BattleHero.AttackAnimType.OWN_SIDE);
                effectMgr.DeterminShakeLevel(ownAtk);
                if (strike && heros[1].attackHp > 0
                    && (effectMgr.findEffect(heros[0].gameObject, "ZhuiJi") == null))
                {
                    heros[1].strikeAtk = heros[1].Hp - heros[1].attackHp;
                }
            }
            else
            {
                heros[0].Attack(BattleHero.AttackAnimType.BOTH_SIDE);
                heros[1].Attack(BattleHero.AttackAnimType.BOTH_SIDE);
                effectMgr.DeterminShakeLevel(Mathf.Max(ownAtk, oppAtk));
            }
        }
        else
        {
            heros[1].Attack(BattleHero.AttackAnimType.OWN_SIDE);
            // 追击伤害
            if(strike && heros[0].attackHp > 0
                && (effectMgr.findEffect(heros[1].gameObject, "ZhuiJi") == null)) {
                heros[0].strikeAtk = heros[0].Hp - heros[0].attackHp;
            }
        }
    }

    /// <summary>
    /// Plays an effect by id on one side's hero with no target and zero arguments, and returns its
    /// duration. It expects a hero on that side.
    /// </summary>
    public float Sfx(bool isActive, int sfxId)
    {
        GameObject heroSfx = heros[isActive ? Own : Opp].gameObject;
        return effectMgr.DoEffect(new BattleEffectMgr.EffectArgument(sfxId, 0, 0, 0, 0), heroSfx, null);
    }

    /// <summary>
    /// Applies the values stored by Attack with animation, skipping any that are -1.
    /// </summary>
    public void UpdateHeroAttackHpDef()
    {
        if (heros[0].attackHp != -1) heros[0].UpdateHp(heros[0].attackHp, true);
        if (heros[0].attackDef != -1) heros[0].UpdateExtraDefense(heros[0].attackDef, true);
        if (heros[1].attackHp != -1) heros[1].UpdateHp(heros[1].attackHp, true);
        if (heros[1].attackDef != -1) heros[1].UpdateExtraDefense(heros[1].attackDef, true);
    }

    /// <summary>
    /// NONE does nothing. Each other level sets the shake amplitude and time. A ScreenShake is
    /// added to the main camera if missing. While a shake is already running, a new request
    /// replaces it only when its level is higher than the stored one.
    /// </summary>
    public void ShakeCameraElse(BattleEffectMgr.ShakeLevel intensity)
    {
        if (intensity == BattleEffectMgr.ShakeLevel.NONE) return;

        float mid = 0.03f;
        float sec = 0.03f;
        float time = 50.0f;
        switch (intensity)
        {
            case BattleEffectMgr.ShakeLevel.SLIGHT:
                mid = 0.4f;
                sec = 0.4f;
                break;
            case BattleEffectMgr.ShakeLevel.MODERATE:
                mid = 0.45f;
                sec = 0.8f;
                break;
            case BattleEffectMgr.ShakeLevel.FIERCE:
                mid = 0.6f;
                sec = 1.2f;
                break;
            default:
                break;
        }
        ScreenShake ss = NGUITools.AddMissingComponent<ScreenShake>(Camera.main.gameObject);
        ss._cameraType = ScreenShake.MyCameraType.CAMERA3D;
        if (!ss.isshakeCamera)
        {
            ss.Init(mid, 50f, 10f, sec);
            ss._speed = time;
            ss.isshakeCamera = true;
        }
        else
        {
            if (ss.myShakeLevel < intensity)
            {
                ss.Init(mid, 50f, 10f, sec);
                ss._speed = time;
                ss.myShakeLevel = intensity;
                ss.isshakeCamera = true;
            }
        }
    }


    /// <summary>
    /// One special effect code shows a battle flag instead of playing a skill. A skill from an
    /// earlier round goes to that side's flag when one exists. Once the flag has no skill entry
    /// above 0, the reference is dropped here, but the object is not destroyed. Otherwise slot 4
    /// plays the magic's skill and slot 3 plays the equipment found under the hero. Slots 0 and 2,
    /// and missing cards, return 0.
    /// </summary>
    public float ExecuteSkill(bool isActive, int skill, int effect, int slot, int round)
    {
        int side = isActive ? Own : Opp;
        float duration = 0.0f;
        if (effect == 1955942448)
        {
            ShowBattleFlag(isActive, round, skill);
            return duration;
        }
        if (round < Battle.Instance.Round)
        {
            BattleFlag flag = flags[side];
            if (flag != null)
            {
                duration = flag.OnSkill(skill);
                int sum = 0;
                for (int i = 0; i < flags[side].skills.Length; i++)
                {
                    if (flags[side].skills[i] > 0) ++sum;
                }
                if (sum == 0) flags[side] = null;
                return duration;
            }
        }
        switch (slot)
        {
            case 0:
            case 2:
                break;
            case 4:
                BattleMagic magic = magics[side];
                if (magic != null)
                {
                    return magic.OnSkill();
                }
                break;
            case 3:
                BattleEquipment equipment = heros[side].GetComponentInChildren(typeof(BattleEquipment)) as BattleEquipment;
                if (equipment != null)
                {
                    return equipment.OnSkill();
                }
                break;
        }
        return 0.0f;
    }

    /// <summary>
    /// Destroys any flag whose round is earlier than the current round, on both sides.
    /// </summary>
    public void FinishRoundPlay()
    {
        for (int side = 0; side < 2; ++side)
        {
            BattleFlag flag = flags[side];
            if (flag != null && flag.Round < Battle.Instance.Round)
            {
                Destroy(flag.gameObject);
                flags[side] = null;
            }
        }
    }

    /// <summary>
    /// Plays the fireworks effect only for result 1 outside watch mode. In every case the field
    /// lightmap is darkened 0.5 seconds later.
    /// </summary>
    public void CompleteBattle()
    {
        if (Battle.Instance.result == 1 && (!Battle.Instance.watchMode))
        {
            GameObject obj = Resources.Load("Prefabs/FX/scene/yanhua", typeof(GameObject)) as GameObject;

            if (obj != null)
            {
                GEffectGenerator.Instantiate(this.gameObject, obj, true, -1);
            }
        }
        Invoke("DarkField", 0.5f);
    }

    void DarkField()
    {
        FindObjectOfType<BattleFieldLightmap>().DarkMap();
    }

    /// <summary>
    /// Rebuilds one side from a desk snapshot: onDesk[0] is support, [1] hero, [2] weapon, [3]
    /// magic. Existing objects are destroyed first. A hero is created only for a nonzero id, and a
    /// negative id on the opponent side uses the leader material for the opponent's level. Support,
    /// weapon and magic are created only for valid ids. Hp and extras are set without animation,
    /// and any flag is removed and not recreated.
    /// </summary>
    public void UpdateFieldStatus(bool isActive, int[] onDesk, int hp, int extraAtk, int extraDef,
        Battle.FightHeroFlag[] heroFlags)
    {
        int side = isActive ? Own : Opp;
        // update hero
        if (heros[side] != null)
        {
            Destroy(heros[side].gameObject);
        }
        heros[side] = null;
        int cardId = onDesk[1];
        if (cardId != 0)
        {
            int material = GameConfig.CardData.GetCardMaterial(cardId);
            if (!isActive && cardId < 0)
                material = GameConfig.Prop.GetLeaderCardMaterial(Battle.Instance.oppInfo.Level);
            GameObject heroObject = (GameObject)Instantiate(heroFieldPrefabs[material]);
            Transform initTransform = heroFieldTransform[side];
            heroObject.transform.parent = initTransform;
            heroObject.transform.localPosition = Vector3.zero;
            heroObject.transform.localRotation = Quaternion.identity;
            heroObject.transform.localScale = Vector3.one;
            BattleHero hero = heroObject.GetComponent<BattleHero>();
            heros[side] = hero;
            if (isActive)
            {
                hero.OnEnterField(cardId, isActive, false);
            }
            else
            {
                hero.OnEnterField(cardId, isActive, false);
            }
            if (side == Opp)
            {
                heros[side].transform.FindChild("Shoot").rotation= Quaternion.Euler(0,180.0f,0);
            }

            // Support and weapon are applied only inside the hero branch, so they are dropped when
            // the snapshot has no hero.
            cardId = onDesk[0];
            if (GameConfig.Prop.IsValidCardId(cardId))
            {
                hero.UpdateSupport(cardId);
            }
            cardId = onDesk[2];
            if (GameConfig.Prop.IsValidCardId(cardId))
            {
                hero.UpdateWeapon(cardId);
            }
            hero.UpdateHp(hp, false);
            hero.UpdateExtraAttack(extraAtk, false);
            hero.UpdateExtraDefense(extraDef, false);
        }

        // update magic
        if (magics[side] != null)
        {
            Destroy(magics[side].gameObject);
        }
        magics[side] = null;
        cardId = onDesk[3];
        if (GameConfig.Prop.IsValidCardId(cardId))
        {
            GameObject magicObject = (GameObject)Instantiate(magicPrefab);
            Transform initTransform = magicTransform[side];
            magicObject.transform.parent = initTransform;
            magicObject.transform.localPosition = Vector3.zero;
            magicObject.transform.localRotation = Quaternion.identity;
            magicObject.transform.localScale = Vector3.one;
            BattleMagic magic = magicObject.GetComponent<BattleMagic>();
            if (isActive)
            {
                magic.UpdateInfo(cardId, isActive);
            }
            else
            {
                magic.UpdateInfo(cardId, isActive);
            }
            magics[side] = magic;
        }

        // update flag
        if (flags[side] != null)
        {
            Destroy(flags[side].gameObject);
        }
        flags[side] = null;
    }
}
