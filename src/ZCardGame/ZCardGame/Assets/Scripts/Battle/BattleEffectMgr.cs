/*
 * Turns battle effect events into effects, camera shakes and floating labels on hero GameObjects,
 * and reports how long each one takes. Awake fills a hashtable that maps integer effect ids to
 * handler delegates. DoEffect looks up arg.effectId, calls the matching handler with the source
 * and destination heroes, and returns the handler's time length, or 0 for an unknown id. All
 * handlers load prefabs through getEffectPrefab, which caches them. Damage shakes read
 * damageShake, which UpdHpEffect sets through DeterminShakeLevel before the effects that use it.
 * Buff effects are stopped again by finding a hero's child effect by its GameObject name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Awake creates both hashtables, so DoEffect and getEffectPrefab work only after Awake has run.
/// </summary>
public class BattleEffectMgr : MonoBehaviour {
	
	/// <summary>
	/// Every handler shares this signature. The float it returns is a time length: DoEffect hands
	/// it back to its caller, and UpdHpEffect also uses it as the delay for CallFuncDelay.
	/// </summary>
	private delegate float EffectFunc(EffectArgument arg, GameObject src, GameObject dest);
	/// <summary>
	/// Keys are boxed ints added in Awake. Hashtable compares boxed ints by value, so the int
	/// looked up in DoEffect finds them. Two different ids both point to AddCard.
	/// </summary>
	private Hashtable effectFuncMap;

	/// <summary>
	/// Maps the prefab path under Prefabs/FX to the loaded GameObject. Resources.Load returns null
	/// when nothing is found, and that null is cached too, so a missing prefab is not loaded again.
	/// </summary>
	private Hashtable effectPrefabCache;

	/// <summary>
	/// UpdHpEffect writes this field through DeterminShakeLevel and PlayDamageEffect reads it.
	/// Missile-hit and thunder callbacks run later, so they shake with whatever level the most
	/// recent damage set.
	/// </summary>
	public ShakeLevel damageShake;
	public enum ShakeLevel : int
	{
		NONE = 0,
		SLIGHT =1,
		MODERATE = 2,
		FIERCE = 3,
	};
	
	#region Effect Functions
	/// <summary>
	/// The meaning of arg1 and arg2 depends on the handler. SetHpEffect takes the new HP in arg1.
	/// UpdHpEffect takes the HP change in arg1 and the damage type in arg2. SetFlag2 and SetFlag3
	/// take a flag and a value. PlaySfx and StopSfx take an effect id in arg1. AddCard takes a
	/// player id and a card id. Shout takes a string id.
	/// </summary>
	public struct EffectArgument
	{
		public int effectId;
		public int skillId;//归属于哪个技能。
		public int arg1;
		public int arg2;
		public int battleStep;

		/// <summary>
		/// The parameter order differs from the field order: the skill id comes fourth, after both
		/// args. For example, new EffectArgument(480979725, F_DEF, 2, 0, 0) sets arg1 to F_DEF and
		/// arg2 to 2.
		/// </summary>
		public EffectArgument(int eid, int earg1, int earg2, int sid, int step )
		{
			this.effectId = eid;
			this.skillId = sid;
			this.arg1 = earg1;
			this.arg2 = earg2;
			this.battleStep = step;
		}
	};

	#endregion

	// Use this for initialization
	void Awake () {

		// Hashtable.Add throws if a key is already present, so every id added here must be unique.
		effectFuncMap = new Hashtable();
		effectFuncMap.Add(1055709795, new EffectFunc(AntibiontEffect));
		effectFuncMap.Add(107707411, new EffectFunc(SetHpEffect));
		effectFuncMap.Add(327258772, new EffectFunc(UpdHpEffect));
		effectFuncMap.Add(480979725, new EffectFunc(SetFlag2));
		effectFuncMap.Add(464202106, new EffectFunc(SetFlag3));
		effectFuncMap.Add(850064028, new EffectFunc(PlaySfx));
		effectFuncMap.Add(1107885005, new EffectFunc(StopSfx));
		effectFuncMap.Add(1010720977, new EffectFunc(ClearBuffEffect));
		effectFuncMap.Add(1575659074, new EffectFunc(Shout));
		effectFuncMap.Add(2141041429, new EffectFunc(ClearCardSkill));
		effectFuncMap.Add(928829900, new EffectFunc(ZhuiJi));//追击参数
		effectFuncMap.Add(20025, new EffectFunc(WuShuang));//英气
		effectFuncMap.Add(1763558477, new EffectFunc(AddCard));//制造卡牌
		effectFuncMap.Add(1978836755, new EffectFunc(AddCard));//制造技能卡牌
		

        effectPrefabCache = new Hashtable();
	}

	/// <summary>
	/// Returning 0 for an unknown id means the caller waits no time, instead of failing on a
	/// missing handler.
	/// </summary>
	public float DoEffect(EffectArgument arg, GameObject src, GameObject dest) {
		int effId = arg.effectId;
		if (!effectFuncMap.ContainsKey(effId))
			return 0.0f;
		EffectFunc effFunc = (EffectFunc)effectFuncMap[effId];
		return effFunc(arg, src, dest);
	}

    /// <summary>
    /// Builds the resource path from the name. For example, "target/explodeBlood" loads
    /// "Prefabs/FX/target/explodeBlood" once, and later calls return the cached object.
    /// </summary>
    public GameObject getEffectPrefab(string effectName) {
        if (effectPrefabCache.ContainsKey(effectName)) return (GameObject)effectPrefabCache[effectName];
        
        GameObject prefab = Resources.Load<GameObject>(string.Format("Prefabs/FX/{0}", effectName));
        effectPrefabCache.Add(effectName, prefab);
        return prefab;


    }
	
	#region Hp Changed Related
	/// <summary>
	/// Shows the text panel on the source hero's side and delays its army attack by 0.5 s. It
	/// schedules the blood burst on dest at 1.7 s and returns that same 1.7 s, so the sequence
	/// waits until the blood has played.
	/// </summary>
	private float AntibiontEffect(EffectArgument arg, GameObject src, GameObject dest)
	{
		float timeLen = 1.7f;
		BattleHero srcHero = src.GetComponent<BattleHero>();
		BattleHeroTextPanel.Show(srcHero.IsActive, BattleHeroTextPanel.ContentType.BING_ZHONG_KE_ZHI);
		srcHero.ArmyAttackDelay(0.5f);
		CallFuncDelay.Call(this.PlayBloodEffect,dest, 1.7f);

		return timeLen;
	}
	
	//播放受击喷血瞬间
	private void PlayBloodEffect(GameObject src) {
		// Called directly and from missile hits. It skips objects that have no BattleHero instead
		// of failing.
		BattleHero srcHero = src.GetComponent<BattleHero>();
		if (srcHero != null) {
            GEffect gEff = GEffectGenerator.Instantiate(srcHero.hit, getEffectPrefab("target/explodeBlood"));
            gEff.ApplyHeroAdjustor(srcHero.IsActive);
		}
	}
	
	/// <summary>
	/// arg1 is the HP to set. When it is 0, a kill effect plays: a blood burst if the hero set its
	/// own HP, otherwise a killing effect fired from the source's shoot point. When it is above 0,
	/// something plays only for a self-targeted rise in HP: a heal, or a revive when the hero is at
	/// 0 HP or below. Every other case returns 0 and plays nothing.
	/// </summary>
	private float SetHpEffect(EffectArgument arg, GameObject src, GameObject dest)
	{
		float timeLen = 0.0f;
		int hp = arg.arg1;
		//杀死一个英雄
		if (hp == 0)
		{
			if (src == dest) {
				BattleHero srcHero = src.GetComponent<BattleHero>();
                GEffect gEff = GEffectGenerator.Instantiate(srcHero.hit, getEffectPrefab("target/explodeBlood"));
				gEff.ApplyHeroAdjustor(srcHero.IsActive);

				timeLen = gEff.triggerNextTime;
				// A self-inflicted kill shakes fiercely at once, with no delay.
				CallFuncDelay.CallShake(Battle.Instance.battleField.ShakeCameraElse, ShakeLevel.FIERCE, 0.0f);

			}
			else{
                BattleHero srcHero = src.GetComponent<BattleHero>();
                GEffect gEff = GEffectGenerator.Instantiate(srcHero.shoot, getEffectPrefab("target/zhanSha"));
                gEff.ApplyHeroAdjustor(srcHero.IsActive);

				timeLen = gEff.triggerNextTime;
				// The shake starts 0.2 s before the effect's trigger time. For example, a
				// triggerNextTime of 1.0 shakes at 0.8 s.
				CallFuncDelay.CallShake(Battle.Instance.battleField.ShakeCameraElse, ShakeLevel.FIERCE, timeLen - 0.2f);
				}
			
		}
		else if (hp > 0) {
			if (src == dest) {
				BattleHero srcHero = src.GetComponent<BattleHero>();
				// Heals by the difference. For example, current Hp 300 and arg1 800 call
				// PlayHealEffect with 500.
				if (hp > srcHero.Hp) {
					if (srcHero.Hp > 0) {
						timeLen = PlayHealEffect(src, hp - srcHero.Hp);
					} else {
					//死亡状态下复活英雄
						dest.GetComponent<BattleHero>().StartReviveEffect();
						// A revive reports the fixed BattleField.REVIVE_TIME instead of the length
						// of a spawned effect.
						timeLen = BattleField.REVIVE_TIME;
					}
				}
			}

			
		}
		return timeLen;
	}
	
	//清除技能给敌方营造的buff
	private float ClearCardSkill(EffectArgument arg, GameObject src, GameObject dest)
	{
		// Plays the effect on dest's hit point and reports a fixed 2.6 s. When src is null it
		// returns 0.
		float length = 0.0f;
		if (src != null)
		{
			BattleHero srcHero = dest.GetComponent<BattleHero>();
            GEffect gEff = GEffectGenerator.Instantiate(srcHero.hit, getEffectPrefab("skill/zhongdu"));
			gEff.ApplyHeroAdjustor(srcHero.IsActive);

			length = 2.6f;
	
		}
		return length;
	}

    /// <summary>
    /// When src and dest are the same, the buff visuals on dest are cleared at once and 0 is
    /// returned. When they differ, an effect plays on dest, the camera shakes at 0.5 s, 2.6 s is
    /// reported, and the buffs are cleared later by onClearBuffEffectFinished.
    /// </summary>
    private float ClearBuffEffect(EffectArgument arg, GameObject src, GameObject dest)
    {
        float length = 0.0f;
        if (src == dest)
        {
            if (dest != null)
            {
                //清除所有buff
                clearAllHeroBuff(dest);
            }
        }
        else if (src != null)
        {

            BattleHero srcHero = dest.GetComponent<BattleHero>();
            GEffect gEff = GEffectGenerator.Instantiate(srcHero.hit, getEffectPrefab("skill/zhongdu"));
            gEff.ApplyHeroAdjustor(srcHero.IsActive);
            // The clearing waits for this effect's TRIGGER_NEXT event, so the buffs vanish in step
            // with the animation instead of when the effect is spawned.
            gEff.EffectEvent += new GEffect.EffectEventHandler(onClearBuffEffectFinished);
            CallFuncDelay.CallShake(Battle.Instance.battleField.ShakeCameraElse, ShakeLevel.FIERCE, 0.5f);

            length = 2.6f;
        }
        return length;
    }

    //清除英雄所有的buff可以重新被buff(第一层是对触发的动画的包装，第二层才是实际的孩子)
    private void onClearBuffEffectFinished(GEffect effect, GEffect.EffectEventType eventType)
    {
        if (eventType == GEffect.EffectEventType.TRIGGER_NEXT)
        {
            // Goes up from the effect's owner to its parent to reach the hero object that holds
            // the buff effects, relying on the nesting described above.
            clearAllHeroBuff(effect.owner.transform.parent.gameObject);
        }
    }

    /// <summary>
    /// Calls the four buff effects ZhuiJi, JianShou, TuXi and WeiHe with play set to false. Each
    /// one stops its named child effect, and ZhuiJi also fades out its text.
    /// </summary>
    private void clearAllHeroBuff(GameObject target = null)
    {
        PlayZhuiJiEffect(target, false);
        PlayJianShouEffect(target, false);
        PlayTuXiEffect(target, false);
        PlayWeiHeEffect(target, false);
    }

    /// <summary>
    /// Negates arg1 for display. For example, an arg1 of -3 shows 3 on the source hero's side. It
    /// returns 0, so nothing waits on the text.
    /// </summary>
    private float ZhuiJi(EffectArgument arg, GameObject src, GameObject dest)
    {
        float length = 0.0f;
        BattleHero srcHero = src.GetComponent<BattleHero>();

        int num = -arg.arg1;//技能卡使用目标方追击参数
		//显示目标方的文字
		ZhuiJiText.Show(srcHero.IsActive, num);

        return length;
    }

	/// <summary>
	/// arg1 picks the effect, and only src is used. The large ids start a named buff effect. Ids 6
	/// to 10 start an AOE with element type 1 to 5: for example, 10 becomes type 5,
	/// "skill/AOE_Jin". Any other id returns 0.
	/// </summary>
	private float PlaySfx(EffectArgument arg, GameObject src, GameObject dest) {
		float length = 0.0f;
		int sfxType = arg.arg1;
		switch (sfxType) {
            case 928829900: length = PlayZhuiJiEffect(src, true); break;

            case 571298483: length = PlayKuangBaoEffect(src, true); break;

            case 157500920: length = PlayJianShouEffect(src, true); break;

            case 2059159109: length = PlayTuXiEffect(src, true); break;

            case 1244845991: length = PlayWeiHeEffect(src, true); break;

            // The sfx id is turned into the element code that playAOEEffect switches on: 6 gives
            // 1, 7 gives 2, 8 gives 3, 9 gives 4 and 10 gives 5.
            case 10: length = playAOEEffect(src, 5); break; //金AOE
            case 6: length = playAOEEffect(src, 1); break; //火AOE
            case 9: length = playAOEEffect(src, 4); break; //雷AOE
            case 8: length = playAOEEffect(src, 3); break; //水AOE
            case 7: length = playAOEEffect(src, 2);  break; //土AOE
            case 149557917: length = playStealSkillEffect(src);  break;
		}
		return length;
	}
	
	/// <summary>
	/// Handles the same buff ids as PlaySfx but calls each effect with play set to false. Those
	/// calls return 0, so this returns 0. AOE and steal-skill ids fall through and do nothing.
	/// </summary>
	private float StopSfx(EffectArgument arg, GameObject src, GameObject dest) {
		float length = 0.0f;
		int sfxType = arg.arg1;
		switch (sfxType) {
            case 928829900: length = PlayZhuiJiEffect(src, false); break;

            case 571298483: length = PlayKuangBaoEffect(src, false); break;

            case 157500920: length = PlayJianShouEffect(src, false); break;

            case 2059159109: length = PlayTuXiEffect(src, false); break;

            case 1244845991: length = PlayWeiHeEffect(src, false); break;
		}
		return length;
	}
	
	//增减Hp效果
	private float UpdHpEffect(EffectArgument arg, GameObject src, GameObject dest)
	{
		float length = 0.0f;
		int num = arg.arg1;
		int type = arg.arg2;
		if (num <= 0)
		{
            // Passes the size of the damage. For example, -800 becomes 800, which gives SLIGHT.
            DeterminShakeLevel(-num);
			if (dest != null&&dest.GetComponent<BattleHero>()!=null) {
					// DamageNum must be set here, before showDamageAddHpLabel reads it when the
					// label appears.
					dest.GetComponent<BattleHero>().DamageNum = num;
			}
			//主属性相关的伤害
			switch ((int)type)
			{
				case 0:
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
					// Types 0 and 6 to 10 only shake the hero now and report 0 length.
					PlayDamageEffect(dest,false);
					length = 0.0f;
					break;
				case 5:	//箭伤特效
					// A self-inflicted type 5 shakes the hero with a blood burst. Otherwise an
					// arrow missile flies from src to dest.
					if (src == dest)
						length = PlayDamageEffect(dest,true);
					else
						length = PlayArrowAttackEffect(src, dest);
					break;
				case 4: //雷伤伤害特效
					length = PlayThunderAttackEffect(dest);
					break;
				case 3:
					length = PlayWaterAttackEffect(src, dest);
					break;
				case 2:
					length = PlayThunderAttackEffect(dest);
					break;
				case 1://火球伤害特效
					length = PlayFireAttackEffect(src, dest);
					break;
				default:
					break;
			}
			//在特效播放完毕后播放血牌减少的动画
			if (num == 0)
			{
				// Only a zero amount schedules the damage label here, and the delay is the effect
				// length chosen above.
				CallFuncDelay.Call(ShowDamageLabel, dest, length);
				// Types 6 to 10 report no extra time. Every other type adds 0.6 s, so the label
				// can be seen. For example, type 1 returns FIRE_ATTACK_TIME + 0.6.
				if (type != 10 && type != 6 && type != 9 && type != 8
					&& type != 7)
				{
					length += 0.6f;
				}
			}
		}
		else
		{
			// The heal amount goes to PlayHealEffect, which also stores it for the add-HP label.
			length = PlayHealEffect(dest, num);
		}
		return length;
	}
	
	//牌效果处理
	private float SetFlag2(EffectArgument arg, GameObject src, GameObject dest)
	{
		// Works together with SetFlag3 as two counters for the same flag. A positive val starts
		// that flag's visual. A zero val stops it only when the flag3 counter is also 0, so the
		// visual stays while either counter is active. val is stored last.
		float length = 0.0f;
		int flag = arg.arg1;
		int val = arg.arg2;
		if (dest == null)
			return length;
		BattleHero cCardCtr = dest.GetComponent<BattleHero>();
		if (cCardCtr == null)
			return length;

		
		//设置buff
		if(val>0){
			switch ((int)flag){
				case (int)IfoCardFlag.F_DEF:
					length = PlayShieldEffect(dest, true);
					break;
				case (int)IfoCardFlag.F_WATER:     //td水性状态
				case (int)IfoCardFlag.F_DARKNESS:   //泥土黑暗状态
				case (int)IfoCardFlag.F_MAGIC:		//法术
					length = PlayMShieldEffect(dest, true);
					break;
				case (int)IfoCardFlag.F_UNYIELDING:		//强度
					PlayElementEffect(dest, val);
					break;
				case (int)IfoCardFlag.F_STR:		//英勇buff
					// Extra attack is applied only when neither counter is positive yet. The store
					// at the end of the method has not happened, so this is true only on the first
					// activation.
					if (cCardCtr.GetFlag2((int)IfoCardFlag.F_STR) <= 0 && cCardCtr.GetFlag3((int)IfoCardFlag.F_STR) <= 0)
						length = cCardCtr.SetExtraAttack(cCardCtr.Atk + cCardCtr.ExtraAtk);
					break;
				case (int)IfoCardFlag.F_DECDEF:    //td减少物理防御buff

					length = PlayDecShieldEffect(dest,true);
						break;
				case (int)IfoCardFlag.F_DECMAGDEF:	 //减少魔法防御buff
					length = PlayDecMShieldEffect(dest, true);
					break;

			}
		}
		// The flag3 check stops this layer from removing a visual that the other layer still
		// needs.
		if(val == 0 && cCardCtr.GetFlag3(flag) == 0){
			switch ((int)flag){
				case (int)IfoCardFlag.F_DEF:            
					length = PlayShieldEffect(dest, false);
					break;
				case (int)IfoCardFlag.F_WATER:           
				case (int)IfoCardFlag.F_MAGIC:  
					length = PlayMShieldEffect(dest, false);
					break;
				case (int)IfoCardFlag.F_DARKNESS:       
					length = PlayMShieldEffect(dest, false);
						break;
				case (int)IfoCardFlag.F_UNYIELDING:     
					stopAllElementEffect(dest);
					break;
				case (int)IfoCardFlag.F_STR:		
					length = cCardCtr.UpdateExtraAttack(0, true);
					break;
				case (int)IfoCardFlag.F_DECDEF:         
					length = PlayDecShieldEffect(dest, false);
					break;
				
				case (int)IfoCardFlag.F_DECMAGDEF:	
					length = PlayDecMShieldEffect(dest, false);
					break;
			}
		}
		// Storing after the switches keeps the reads above on the previous value. Moving this line
		// earlier would break the F_STR first-activation check.
		cCardCtr.SetFlag2(flag, val);

		return length;
	}
	private float SetFlag3(EffectArgument arg, GameObject src, GameObject dest)
	{
		
		// Mirrors SetFlag2 for the flag3 counter. Stopping a visual requires the flag2 counter to
		// be 0, and val is stored only after both switches.
		float length = 0.0f;
		int flag = arg.arg1;
		int val = arg.arg2;
		if (dest == null)
			return length;
		BattleHero cCardCtr = dest.GetComponent<BattleHero>();
		if (cCardCtr == null)
			return length;
		if (val > 0 )
		{
			switch ((int)flag)
			{
				case (int)IfoCardFlag.F_DEF:                 //防御buf
					length = PlayShieldEffect(dest,  true);
					break;
				case (int)IfoCardFlag.F_WATER:     //td水性状态
				case (int)IfoCardFlag.F_MAGIC:

					length = PlayMShieldEffect(dest,  true);
					break;
				case (int)IfoCardFlag.F_DARKNESS:       //泥土黑暗状态

					length = PlayMShieldEffect(dest,  true);
						break;
				
				case (int)IfoCardFlag.F_UNYIELDING:		//强度
					PlayElementEffect(dest, val);
					break;
				case (int)IfoCardFlag.F_STR:		//英勇buff
					if (cCardCtr.GetFlag2((int)IfoCardFlag.F_STR) <= 0 && cCardCtr.GetFlag3((int)IfoCardFlag.F_STR) <= 0)
					{
						length = cCardCtr.SetExtraAttack(cCardCtr.Atk + cCardCtr.ExtraAtk);
					} 
					break;
				case (int)IfoCardFlag.F_DECDEF:    //td减少物理防御buff

						length = PlayDecShieldEffect(dest,  true);
						break;
				case (int)IfoCardFlag.F_DECMAGDEF:	 //减少魔法防御buff

					length = PlayDecMShieldEffect(dest,  true);
					break;

			}
		}
		if(val == 0 && cCardCtr.GetFlag2(flag) == 0){
			switch ((int)flag){
				case (int)IfoCardFlag.F_DEF:        //td 普通防产buff
					length = PlayShieldEffect(dest,  false);
					break;
				case (int)IfoCardFlag.F_WATER:        //td水性状态
				case (int)IfoCardFlag.F_MAGIC:	
					length = PlayMShieldEffect(dest, false);
					break;
				case (int)IfoCardFlag.F_DARKNESS:      //泥土黑暗状态
					length = PlayMShieldEffect(dest, false);
						break;
				case (int)IfoCardFlag.F_UNYIELDING:		//强度
					stopAllElementEffect(dest);
					break;
				case (int)IfoCardFlag.F_STR:		//英勇buff
					length = cCardCtr.UpdateExtraAttack(0, true);
					break;
				case (int)IfoCardFlag.F_DECDEF:         //td减少物理防御buff

					
					length = PlayDecShieldEffect(dest, false);
					
						break;
				
				case (int)IfoCardFlag.F_DECMAGDEF:	 //减少魔法防御buff
					length = PlayDecMShieldEffect(dest, false);
					break;
			}
		}

		cCardCtr.SetFlag3(flag, val);
		return length;
	}
	#endregion


	#region SubEffect Functions

	/// <summary>
	/// Public, with only a GameObject parameter, so that CallFuncDelay.Call can schedule it with a
	/// delay.
	/// </summary>
	public void ShowDamageLabel(GameObject target)
	{
		showDamageAddHpLabel(target, false);
	}

	IEnumerator ShowAddHpLabelDelay(GameObject target, float delayTime)
	{
		// Waits delayTime seconds, then shows the add-HP label for the target.
		yield return new WaitForSeconds(delayTime);
		ShowAddHpLabel(target);
	}

	public void ShowAddHpLabel(GameObject target = null)
	{
		showDamageAddHpLabel(target, true);
	}
	private void showDamageAddHpLabel(GameObject target, bool addHp)
	{


		// Places a label prefab under the UIRoot over the hero. The hero's world position goes to
		// a viewport point through the main camera, then back to world space through the UI
		// camera, which is the child named "Camera". The number shown is whatever DamageNum the
		// hero holds at this moment.
		BattleHero cCardCtr = target.GetComponent<BattleHero>();
		GameObject UICardScan = UnityEngine.Object.FindObjectOfType<UIRoot>().gameObject;
		GameObject labelprefab;
		if (addHp)
		{
			labelprefab = NGUITools.AddChild(UICardScan, getEffectPrefab("AddHpLabel"));
		}
		else
		{
			labelprefab = NGUITools.AddChild(UICardScan, getEffectPrefab("DamageLabel"));
		}
		
		UnityEngine.Camera UICamera = UICardScan.transform.FindChild("Camera").GetComponent<UnityEngine.Camera>();

		Vector3 pos = UnityEngine.Camera.main.WorldToViewportPoint(target.transform.position);
		// Setting z to the UI camera's distance puts the converted point at that depth in front of
		// the UI camera, where the label can be seen.
		pos.z = UnityEngine.Mathf.Abs(UICamera.gameObject.transform.position.z);
		labelprefab.transform.position = UICamera.ViewportToWorldPoint(pos);
		labelprefab.GetComponent<DamageLabelEffect>().SetDamageNum(cCardCtr.DamageNum, addHp);

	}

	//飞镖
	private void OnMissileArrowHit(Missile missile, Missile.MissileEventType eventType)
	{
		if (eventType == Missile.MissileEventType.HIT)
		{
			// Plays the impact sound, then the hit shake and blood on the hero. That hero is the
			// parent of the missile's target, the hit point.
			missile.GetComponent<GEffect>().PlayAudio("ArrowTargetedImpact");
		
			PlayDamageEffect(missile.target.transform.parent.gameObject);//结束后播放精灵动画受击效果
			PlayBloodEffect(missile.target.transform.parent.gameObject);
		}
	}
	
	//火球
	private void OnMissileFireBallHit(Missile missile, Missile.MissileEventType eventType)
	{
		if (eventType == Missile.MissileEventType.HIT)
		{
			// Used for both the fireball and the water missile. It only shakes the hero that was
			// hit.
			PlayDamageEffect(missile.target.transform.parent.gameObject);
		}
	}
	
	private float PlayArrowAttackEffect(GameObject src, GameObject dest)
	{
		// Fires a missile from the source's shoot point to dest's hit point, with a random yaw
		// between 0 and 45 degrees. It reports the fixed BattleField.ARROW_ATTACK_TIME, not a time
		// taken from the missile.
		BattleHero srcHero = src.GetComponent<BattleHero>();
		BattleHero destHero = dest.GetComponent<BattleHero>();
		GameObject missileTarget = destHero.hit;
        Missile missile = GEffectGenerator.InstantiateMissile(srcHero.shoot, getEffectPrefab("target/arrowAttack"), missileTarget);
		missile.startSpeed = 30.0f;
		missile.acceleration = 40.0f;
		missile.homingTime = 0.0f;
		missile.sensitivity = 0.2f;
		missile.remainTime = 0.8f;
		missile.delayTime = 0.1f;
		missile.initialRotation = new Vector3(-90.0f, GMath.RndValue(0.0f, 45.0f), 0.0f);
		missile.MissileEvent += new Missile.MissileEventHandler(OnMissileArrowHit);
		missile.GetComponent<GEffect>().ApplyHeroAdjustor(src.GetComponent<BattleHero>().IsActive);

		return BattleField.ARROW_ATTACK_TIME;
	}
	
	private float PlayThunderAttackEffect(GameObject src)
	{
		//受击对象特效层
		BattleHero srcHero = src.GetComponent<BattleHero>();
        GEffect gEff = GEffectGenerator.Instantiate(srcHero.hit, getEffectPrefab("target/thunderAttack"), false, -1.0f);

        gEff.ApplyHeroAdjustor(srcHero.IsActive);
		gEff.EffectEvent += new GEffect.EffectEventHandler(onThunderDamage);
		return gEff.triggerNextTime;
	}
	
	private float PlayFireAttackEffect(GameObject src, GameObject dest)
	{
		// The combined missile starts after 0.15 s. Its hit only shakes the target, and a fixed
		// BattleField.FIRE_ATTACK_TIME is reported.
		BattleHero srcHero = src.GetComponent<BattleHero>();
		BattleHero destHero = dest.GetComponent<BattleHero>();

        CombineMissileEffect combileMissileEffect = GEffectGenerator.InstantiateCombineMissileEffect(srcHero.shoot, destHero.hit, getEffectPrefab("skill/FireAttack"));
        combileMissileEffect.AddMissileHitEventHandler(OnMissileFireBallHit);
		combileMissileEffect._delayTime =0.15f;
        
		return BattleField.FIRE_ATTACK_TIME;
	}
	
	private float PlayWaterAttackEffect(GameObject src, GameObject dest)
	{
        // Like the fire attack, with another prefab. It uses the same hit handler and reports the
        // same FIRE_ATTACK_TIME.
        BattleHero srcHero = src.GetComponent<BattleHero>();
        BattleHero destHero = dest.GetComponent<BattleHero>();


        CombineMissileEffect combileMissileEffect = GEffectGenerator.InstantiateCombineMissileEffect(srcHero.shoot, destHero.hit, getEffectPrefab("skill/WaterAttack"));
        combileMissileEffect.AddMissileHitEventHandler(OnMissileFireBallHit);
		combileMissileEffect._delayTime =0.15f;
		
		return BattleField.FIRE_ATTACK_TIME;
	}
	
	//  HP增加
	private float PlayHealEffect(GameObject src, int num)
	{
        // triggerNextTime is overridden so that onHealEffectFinished shows the label after
        // BattleField.ADD_HP_LABEL_DELAY_TIME. DamageNum is set before the label can read it. The
        // returned length is BattleField.SFX_HEAL_TIME.
        BattleHero srcHero = src.GetComponent<BattleHero>();
        GEffect gEff = GEffectGenerator.Instantiate(srcHero.hit, getEffectPrefab("target/addHp"));
		gEff.triggerNextTime =BattleField.ADD_HP_LABEL_DELAY_TIME;
        gEff.ApplyHeroAdjustor(srcHero.IsActive);
		if (src == null)
			GLog.Error("src is null.");

		gEff.EffectEvent += new GEffect.EffectEventHandler(onHealEffectFinished);
		srcHero.DamageNum = num;

		return BattleField.SFX_HEAL_TIME;
		
	}
	private void onHealEffectFinished(GEffect effect, GEffect.EffectEventType eventType)
	{
		// Goes up two parents from the effect to reach the hero that owns DamageNum.
		if (eventType == GEffect.EffectEventType.TRIGGER_NEXT)
			ShowAddHpLabel(effect.transform.parent.parent.gameObject);
	}
	
	/// <summary>
	/// element picks a buff prefab. If an effect of that name is already on the hero, nothing
	/// changes. Otherwise the other element effects are stopped and the new one is spawned on the
	/// hero's element point. For example, element 4 while zhiyan_buff is showing stops it and
	/// spawns leiji_buff. The method always returns 0.
	/// </summary>
	private float PlayElementEffect(GameObject src, int element)
	{
		if (src == null)
			GLog.Error("ElementEffect src is null!");
		switch (element)
		{
			case 1:
				GEffect jinEffect = findEffect(src, "zhiyan_buff");
				if (jinEffect == null)
				{
					stopAllElementEffect(src);
					jinEffect = GEffectGenerator.Instantiate(src.GetComponent<BattleHero>().element, getEffectPrefab("buff/zhiyan_buff"));
					
					BattleHero srcHero = src.GetComponent<BattleHero>();
					if (srcHero)
						jinEffect.ApplyHeroAdjustor(srcHero.IsActive);
				}
				break;
			
			case 3:
				GEffect tuEffect =findEffect(src, "fuyu_buff");
				if (tuEffect == null)
				{
					stopAllElementEffect(src);
					tuEffect= GEffectGenerator.Instantiate(src.GetComponent<BattleHero>().element, getEffectPrefab("buff/fuyu_buff"));
					
					BattleHero srcHero = src.GetComponent<BattleHero>();
					if (srcHero)
						tuEffect.ApplyHeroAdjustor(srcHero.IsActive);
				}
				break;
			
			case 2:
				GEffect huoEffect = findEffect(src, "ElementHuo");
				if (huoEffect == null)
				{
					stopAllElementEffect(src);
					huoEffect = GEffectGenerator.Instantiate(src.GetComponent<BattleHero>().element, getEffectPrefab("buff/ElementHuo"));
				}
				break;
			
			case 4:
				GEffect shuiEffect = findEffect(src, "leiji_buff");
				if (shuiEffect == null)
				{
					stopAllElementEffect(src);
					shuiEffect = GEffectGenerator.Instantiate(src.GetComponent<BattleHero>().element, getEffectPrefab("buff/leiji_buff"));
					
					BattleHero srcHero = src.GetComponent<BattleHero>();
					if (srcHero)
						shuiEffect.ApplyHeroAdjustor(srcHero.IsActive);
				}
				break;
			
			case 5:
				GEffect muEffect = findEffect(src, "ElementHuo");
				if (muEffect == null)
				{
					stopAllElementEffect(src);
					muEffect =GEffectGenerator.Instantiate(src.GetComponent<BattleHero>().element, getEffectPrefab("buff/ElementHuo"));
				}
				break;
			
			default:
				GLog.Error("shouldn't reach here.");
				break;
		}
		
		return 0.0f;
	}
	
	/// <summary>
	/// Stops the three named element effects if they are present. A missing one is skipped.
	/// </summary>
	private void stopAllElementEffect(GameObject src)
	{
		GEffect gEffect = findEffect(src, "zhiyan_buff");
		if (gEffect)gEffect.Stop();
		
		gEffect = findEffect(src, "fuyu_buff");
		if (gEffect)gEffect.Stop();
		
		gEffect = findEffect(src, "leiji_buff");
		if (gEffect)gEffect.Stop();
	}
	
	private float PlayShieldEffect(GameObject src, bool play)
	{
		// The existing shield is always stopped first, so playing again replaces it instead of
		// stacking a second one. Playing returns BattleField.SFX_SHIELD_TIME, and stopping returns
		// 0. The DecShield, MShield, DecMShield and KuangBao methods below follow the same
		// pattern.
		float len = 0.0f;
		TwoStepEffect gEffect = findTwoStepEffect(src, "Shield");
		if (gEffect)gEffect.Stop();

		if (play)
		{
			BattleHero srcCard = src.GetComponent<BattleHero>();
            gEffect = GEffectGenerator.InstantiateTwoStepEffect(srcCard.hit, getEffectPrefab("buff/Shield"));
            gEffect.SetAdjustor(srcCard.IsActive);
			len = BattleField.SFX_SHIELD_TIME;
		}
		
		return len;
	}
	
	private float PlayDecShieldEffect(GameObject src, bool play)
	{
		float len = 0.0f;
		TwoStepEffect gEffect = findTwoStepEffect(src, "DecShield");
		if (gEffect) gEffect.Stop();

		if (play)
		{
			BattleHero srcCard = src.GetComponent<BattleHero>();
            gEffect = GEffectGenerator.InstantiateTwoStepEffect(srcCard.hit, getEffectPrefab("buff/DecShield"));
            gEffect.SetAdjustor(srcCard.IsActive);
			len = BattleField.SFX_SHIELD_TIME;
		}
		
		return len;
	}
	
	private float PlayMShieldEffect(GameObject src, bool play)
	{
		if (src == null)
			GLog.Error("MShield src is null!");
		// MShield is used for the water, darkness and magic flags, and reports
		// BattleField.SFX_MSHIELD_TIME when played.
		float len = 0.0f;
		TwoStepEffect gEffect = findTwoStepEffect(src, "MShield");
		if (gEffect) gEffect.Stop();

		if (play)
		{
			BattleHero srcCard = src.GetComponent<BattleHero>();
            gEffect = GEffectGenerator.InstantiateTwoStepEffect(srcCard.hit, getEffectPrefab("buff/MShield"));
            gEffect.SetAdjustor(srcCard.IsActive);
			len = BattleField.SFX_MSHIELD_TIME;
		}
		
		return len;
	}
	
	private float PlayDecMShieldEffect(GameObject src, bool play)
	{
		if (src == null)
			GLog.Error("MShield src is null!");
		float len = 0.0f;
		TwoStepEffect gEffect = findTwoStepEffect(src, "DecMShield");
		if (gEffect) gEffect.Stop();

		if (play)
		{
			BattleHero srcCard = src.GetComponent<BattleHero>();
            gEffect = GEffectGenerator.InstantiateTwoStepEffect(srcCard.hit, getEffectPrefab("buff/DecMShield"));
			gEffect.SetAdjustor(srcCard.IsActive);
			len = BattleField.SFX_MSHIELD_TIME;
		}
		
		return len;
	}
	
	private float PlayKuangBaoEffect(GameObject src, bool play)
	{
		float len = 0.0f;
		TwoStepEffect gEffect = findTwoStepEffect(src, "KuangBao");
		if (gEffect)gEffect.Stop();
		
		if (play)
		{
			BattleHero srcCard = src.GetComponent<BattleHero>();
            gEffect = GEffectGenerator.InstantiateTwoStepEffect(srcCard.hit, getEffectPrefab("buff/KuangBao"));
			gEffect.SetAdjustor(srcCard.IsActive);
			len = BattleField.SFX_KUANGBAO_TIME;
		}
		
		return len;
	}
	
	private float PlayZhuiJiEffect(GameObject src, bool play)
	{
		// Works like the shield methods, but with a plain GEffect, and it reports the effect's own
		// trigger time. When stopping, it also fades out the ZhuiJi text on the hero's side.
		float len = 0.0f;
		GEffect gEffect = findEffect(src, "ZhuiJi");
		if (gEffect)gEffect.Stop();
        BattleHero srcCard = src.GetComponent<BattleHero>();	
		if (play)
		{
            gEffect = GEffectGenerator.Instantiate(srcCard.hit, getEffectPrefab("buff/ZhuiJi"));

            gEffect.ApplyHeroAdjustor(srcCard.IsActive);
			len = gEffect.triggerNextTime;
		}
		else
		{
			ZhuiJiText.FadeoutAndDestory(srcCard.IsActive);
		}
		
		return len;
	}
	
	private float PlayJianShouEffect(GameObject src, bool play)
	{
		if (src == null)
			GLog.Error("JianShouEffect src is null!");
		// Stops any existing JianShou before playing again, and reports the new effect's trigger
		// time.
		float len = 0.0f;
		GEffect gEffect = findEffect(src, "JianShou");
		if (gEffect) gEffect.Stop();

		if (play)
		{
			BattleHero srcCard = src.GetComponent<BattleHero>();
            gEffect = GEffectGenerator.Instantiate(srcCard.hit, getEffectPrefab("buff/JianShou"));
			
			gEffect.ApplyHeroAdjustor(srcCard.IsActive);
			len = gEffect.triggerNextTime;
		}
		
		return len;
	}
	
	private float PlayTuXiEffect(GameObject src, bool play)
	{
		// Stops any existing TuXi before playing again, and reports the new effect's trigger time.
		float len = 0.0f;
		GEffect gEffect = findEffect(src, "TuXi");
		if (gEffect) gEffect.Stop();

		if (play)
		{
			BattleHero srcCard = src.GetComponent<BattleHero>();
            gEffect = GEffectGenerator.Instantiate(srcCard.hit, getEffectPrefab("buff/TuXi"));
			
			gEffect.ApplyHeroAdjustor(srcCard.IsActive);
			len = gEffect.triggerNextTime;
		}
		
		return len;
	}
	
	private float PlayWeiHeEffect(GameObject src, bool play)
	{
		// Stops any existing WeiHe before playing again. Unlike the other buffs, it is spawned on
		// the hero's army object.
		float len = 0.0f;
		GEffect gEffect = findEffect(src, "WeiHe");
		if (gEffect) gEffect.Stop();

		if (play)
		{
            BattleHero srcCard = src.GetComponent<BattleHero>();
            gEffect = GEffectGenerator.Instantiate(srcCard.army, getEffectPrefab("buff/WeiHe"));
			
			gEffect.ApplyHeroAdjustor(srcCard.IsActive);
			len = gEffect.triggerNextTime;
		}
		
		return len;
	}
	private float playStealSkillEffect(GameObject src) {

        // Spawns the effect at the source's origin. For the side that is not active, it turns the
        // effect 180 degrees around Y. It reports a fixed 2.4 s.
        GEffect gEffect = GEffectGenerator.Instantiate(src, Vector3.zero, Quaternion.identity, getEffectPrefab("skill/lihun"), -1.0f);
		if (!src.GetComponent<BattleHero>().IsActive)
			gEffect.transform.localRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
		return 2.4f;
	}
	
	private float playAOEEffect(GameObject src, int elementType)
	{
		
		// Turns the element code into a prefab name. Codes outside 1 to 5 return 0 before anything
		// is spawned or the battlefield's AOE_Flag is set.
		float timeLen = 0.0f;
		string aoePrefabName = string.Empty;
		switch (elementType)
		{
			case 5://金
				aoePrefabName = "skill/AOE_Jin";
				break;
			case 1://火
				aoePrefabName = "skill/AOE_Huo";
				break;
			case 4://雷
				aoePrefabName = "skill/AOE_Lei";
				break;
			case 3://水//目前没有水
				aoePrefabName = "skill/AOE_Huo";
				break;
			case 2://土//目前没有土
				aoePrefabName = "skill/AOE_Huo";
				break;
			
			default:
				return timeLen;
		}
		

        GEffect gEffect = GEffectGenerator.Instantiate(src, Vector3.zero, Quaternion.identity, getEffectPrefab(aoePrefabName), -1.0f);
		timeLen = gEffect.triggerNextTime;
		// Set only after an AOE effect has actually been spawned.
		Battle.Instance.battleField.AOE_Flag = true;
		return timeLen;
	}
	public float PlayDamageEffect(GameObject src, bool showBlood=false)
	{
		// Shakes the hero and the camera at the level that DeterminShakeLevel last stored, and can
		// add a blood burst. It returns the fixed BattleField.DAMAGE_SHAKE_TIME.
		BattleHero cCardCtr = src.GetComponent<BattleHero>();
		cCardCtr.Shake(BattleHero.ShakeType.DAMAGE);
		Battle.Instance.battleField.ShakeCameraElse(damageShake);
		if (showBlood)
		{
			PlayBloodEffect(src);
		}
		
		return BattleField.DAMAGE_SHAKE_TIME;
	}
	
	public void PlayDieEffect(GameObject src)
	{
		BattleHero cCardCtr = src.GetComponent<BattleHero>();
        // Spawns at a copy of the hit point's position, not on the hit object itself.
        GEffect gEffect = GEffectGenerator.Instantiate(null, cCardCtr.hit.transform.position, Quaternion.identity, getEffectPrefab("target/dieExplode"));
		gEffect.ApplyHeroAdjustor(cCardCtr.IsActive);
	}
	
	public void PlayAttackEffect(GameObject src)
	{
		GameObject army = src.GetComponent<BattleHero>().army;
		// Spawns the spark at the army object's position. Unlike the other methods, it reports no
		// time length.
		GEffectGenerator.Instantiate(null, army.transform.position, Quaternion.identity, getEffectPrefab("target/attackSpark"));
		return;
	}
	
	public void PlayPutCardEffect(GameObject src)
	{
		GameObject center = src.GetComponent<BattleHero>().center;
        // Spawns the put-card effect at the hero's center object. It reports no time length.
        GEffectGenerator.Instantiate(null, center.transform.position, Quaternion.identity, getEffectPrefab("scene/putCard"));
		
		return ;
	}
	
	public void PlayReviveEffect(GameObject src)
	{
		BattleHero cCardCtr = src.GetComponent<BattleHero>();
        // Plays the revive effect on the hero's hit point, oriented for the hero's side.
        GEffect gEffect = GEffectGenerator.Instantiate(cCardCtr.hit, getEffectPrefab("target/revive"), true, -1.0f);
		gEffect.ApplyHeroAdjustor(cCardCtr.IsActive);
	}
	
	#endregion
	
	#region Buff Effects
	
	/// <summary>
	/// Not registered in effectFuncMap, so DoEffect never reaches it. It is called directly, for
	/// example from PlayEffectForTest.
	/// </summary>
	public float SetExtraAtkEffect(EffectArgument arg, GameObject src, GameObject dest)
	{
        BattleHero hero = dest.GetComponent<BattleHero>();
        GEffect gEffect = GEffectGenerator.Instantiate(hero.hit, getEffectPrefab("target/addAtk"), true, -1.0f);

		gEffect.ApplyHeroAdjustor(hero.IsActive);
		
		return gEffect.triggerNextTime;
	}
	
	public float SetExtraDefEffect(EffectArgument arg, GameObject src, GameObject dest)
	{
        // Like SetExtraAtkEffect, with the add-defence prefab. It returns that effect's trigger
        // time.
        BattleHero hero = dest.GetComponent<BattleHero>();
        GEffect gEffect = GEffectGenerator.Instantiate(hero.hit, getEffectPrefab("target/addDef"), true, -1.0f);

		gEffect.ApplyHeroAdjustor(hero.IsActive);
		
		return gEffect.triggerNextTime;
	}

    public float PlayCardEnterFieldEffect(GameObject src) {
        GameObject center = src.GetComponent<BattleHero>().center;
        // Spawns at the center object's position and reports a fixed 0.6 s.
        GEffectGenerator.Instantiate(null, center.transform.position, Quaternion.identity, getEffectPrefab("scene/CardEnterField"), -1.0f);
        return 0.6f;
    }

	void onThunderDamage(GEffect effect, GEffect.EffectEventType eventType)
	{
		// Shakes the hero two parents above the thunder effect when the effect reaches
		// TRIGGER_NEXT.
		if (eventType == GEffect.EffectEventType.TRIGGER_NEXT)
			PlayDamageEffect(effect.transform.parent.parent.gameObject);
	}

    public GEffect findEffect(GameObject src, string name) {
        if (src == null) return null;
        // Returns the first descendant GEffect whose GameObject name matches exactly, or null.
        // GetComponentsInChildren without arguments skips inactive objects, so an inactive effect
        // is not found.
        GEffect[] gEffects = src.GetComponentsInChildren<GEffect>();
        foreach (GEffect gEffect in gEffects) {
            if (gEffect.gameObject.name.Equals(name))
                return gEffect;
        }

        return null;
    }

    TwoStepEffect findTwoStepEffect(GameObject src, string name)
    {
        if (src == null) return null;
        // Same search as findEffect, but for TwoStepEffect components, which the shield and
        // KuangBao methods use.
        TwoStepEffect[] gEffects = src.GetComponentsInChildren<TwoStepEffect>();
        foreach (TwoStepEffect gEffect in gEffects)
        {
            if (gEffect.gameObject.name.Equals(name))
                return gEffect;
        }

        return null;
    }
	#endregion
	
	
	#region Public Common Effect Functions
	public void PlayEffectForTest(string effectName, GameObject src, GameObject dest)
	{
		// Each name is checked on its own, so one string starts at most the matching case.
		// Handlers called directly here ignore the effect id in their argument. The PlaySfx cases
		// pass the effect id as the constructor's second parameter, so it lands in arg1.
		if(effectName.Equals("Antibiont"))
		{
			AntibiontEffect(new EffectArgument(107707411, 0, 0, 0, 0), src, dest);
		}
		if (effectName.Equals("FireAttack"))
		{
			PlayFireAttackEffect(src, dest);
		}
		if (effectName.Equals("ThunderAttack"))
		{
			PlayThunderAttackEffect(dest);
		}
		if (effectName.Equals("WindAttack"))
		{
			PlayThunderAttackEffect(dest);
		}
		if (effectName.Equals("WaterAttack"))
		{
			PlayWaterAttackEffect(src,dest);
		}
		if (effectName.Equals("ArrowAttack"))
		{
			PlayArrowAttackEffect(src, dest);
		}
		if (effectName.Equals("ArrowRain"))
		{
			playAOEEffect(src, 5);
		}
		if (effectName.Equals("SelfDamage"))
		{
			PlayDamageEffect(src);
		}
		if (effectName.Equals("Die"))
		{
			PlayDieEffect(src);
		}
		if (effectName.Equals("Revive"))
		{
			PlayReviveEffect(src);
		}
		if (effectName.Equals("UpdHp(Jia Xue)"))
		{
			UpdHpEffect(new EffectArgument(327258772, 100, 0, 0, 0), src, dest);
		}
		if (effectName.Equals("SetHp(Zhan Sha)"))
        {
            SetHpEffect(new EffectArgument(107707411, 0, 0, 0, 0), src, dest);
        }
		if (effectName.Equals("SetHp(Xi Sheng)"))
        {
            SetHpEffect(new EffectArgument(107707411, 0, 0, 0, 0), src, src);
        }
		if (effectName.Equals("SetExtraAtk"))
		{
			SetExtraAtkEffect(new EffectArgument(652015827, 0, 0, 0, 0), src, src);
		}
		if (effectName.Equals("SetExtraDef"))
		{
			SetExtraDefEffect(new EffectArgument(1769071262, 0, 0, 0, 0), src, src);
		}
		if (effectName.Equals("SetFlag(Flag=F_Def, Num!=0)"))
		{
			SetFlag2(new EffectArgument(480979725, (int)IfoCardFlag.F_DEF, 2, 0, 0), src, src);
		}
		if (effectName.Equals("SetFlag(Flag=F_Def, Num=0)"))
		{
			SetFlag2(new EffectArgument(480979725, (int)IfoCardFlag.F_DEF, 0, 0, 0), src, src);
		}
		if (effectName.Equals("SetFlag(Flag=F_MDef, Num!=0)"))
		{
			SetFlag2(new EffectArgument(480979725, (int)IfoCardFlag.F_MAGDEF, 2, 0, 0), src, src);
		}
		if (effectName.Equals("SetFlag(Flag=F_MDef, Num=0)"))
		{
			SetFlag2(new EffectArgument(480979725, (int)IfoCardFlag.F_MAGDEF, 0, 0, 0), src, src);
		}
        if (effectName.Equals("ZhuiJi"))
        {
            PlaySfx(new EffectArgument(0,928829900, 0, 0, 0), src, src);
        }
        if (effectName.Equals("KuangBao"))
        {
            PlaySfx(new EffectArgument(0, 571298483, 0, 0, 0), src, src);
        }
        if (effectName.Equals("JianShou"))
        {
            PlaySfx(new EffectArgument(0, 157500920, 0, 0, 0), src, src);
        }
        if (effectName.Equals("TuXi"))
        {
            PlaySfx(new EffectArgument(0, 2059159109, 0, 0, 0), src, src);
        }
        if (effectName.Equals("WeiHe"))
        {
            PlaySfx(new EffectArgument(0, 1244845991, 0, 0, 0), src, src);
        }
        if (effectName.Equals("Poison"))
        {
            ClearBuffEffect(new EffectArgument(1010720977, 0, 0, 0, 0), src, dest);
        }
        
	}
	
	public void ShineSkillObject(GameObject src, int skillId)
	{
        // Plays a shine at the skill object's position and rotation, then hides the object. If the
        // hero or the object is missing, nothing happens.
        BattleHero srcHero = src.GetComponent<BattleHero>();
        
		if (srcHero != null)
		{
			GameObject skillObj = srcHero.GetSkillObject(skillId);
			if (skillObj)
			{
                GEffectGenerator.Instantiate(null, skillObj.transform.position, skillObj.transform.rotation, getEffectPrefab("shine/shine_02"));
                //隐藏技能底板
                skillObj.SetActive(false);
			}
		}
	}

	private float Shout(EffectArgument arg, GameObject src, GameObject dest)
	{
		// isOwn stays true only when src is the own side's hero from the battlefield. The shout is
		// reported as a fixed 1.5 s.
		int stringId = arg.arg1;

		Battle battle = Battle.Instance;
		bool isOwn = true;
		BattleHero ownHero = battle.battleField.GetHero(true);
		if(ownHero == null || !src.Equals(ownHero.gameObject)){
			isOwn = false;
		}
		battle.battle2D.SkillShout(isOwn,stringId);

		return 1.5f;
	}

    /// <summary>
    /// 敌方英雄伤害数值限定
    /// </summary>
    /// <param name="damage"></param>
	public void DeterminShakeLevel(int damage)
	{

        // Stores the level for the next PlayDamageEffect call, including the calls made later by
        // missile and thunder callbacks.
        damageShake = damageShakeLevel(damage);
	}

    private ShakeLevel damageShakeLevel(int damage)
    {
        // For example, 300 gives NONE, 800 gives SLIGHT, 2000 gives MODERATE and 3000 gives
        // FIERCE.
        ShakeLevel shake = ShakeLevel.NONE;
        if (damage < 500)
        {
            shake = ShakeLevel.NONE;
        }
        else if (damage <= 1000 && damage >= 500)
        {
            shake = ShakeLevel.SLIGHT;
        }
        else if (damage <= 2500 && damage >= 1500)
        {
            shake = ShakeLevel.MODERATE;
        }
        else
        {
            shake = ShakeLevel.FIERCE;
        }
        return shake;
    }
	/// <summary>
    /// 效果中包含英气时，按损失的体力值提升英雄的额外攻击。
	/// </summary>
	/// <param name="arg"></param>
	/// <returns></returns>
	private float WuShuang(EffectArgument arg, GameObject src, GameObject dest)
	{
		float length = 0.0f;
		
		BattleHero cCardCtr = src.GetComponent<BattleHero>();
		if (cCardCtr != null)
		{
			// HP lost is the card's configured Hp minus its current Hp. For example, 5000 - 3500
			// gives 1500, so extra attack becomes ExtraAtk + 1500. When no HP is lost,
			// UpdateExtraAttack is called instead.
			int pJiPalyerType = GameConfig.Prop.propCard.Get(cCardCtr.Cid).Args.Hp - cCardCtr.Hp;
			if (pJiPalyerType > 0)
			{
				length = cCardCtr.SetExtraAttack(cCardCtr.ExtraAtk + pJiPalyerType);
			}
			else
			{
				length = cCardCtr.UpdateExtraAttack(cCardCtr.ExtraAtk + pJiPalyerType, true);
			}
		}
		return length;
	}

	private float AddCard(EffectArgument arg, GameObject src, GameObject dest)
	{
		// The card goes to the own side when arg1 equals the own player's Pid, and arg2 is the
		// card id to make. The own side reports 1.0 s and the other side 1.5 s.
		bool isOwn = Battle.Instance.ownInfo.Pid == arg.arg1;

		int cid = arg.arg2;

		BattleAniMain battle3d = Battle.Instance.battle3D;
		battle3d.ProduceCard(isOwn,cid);
		return isOwn? 1.0f:1.5f;
	}

    #endregion





}
