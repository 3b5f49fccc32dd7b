/*
 * Shows a card as the battle hero's equipped weapon. Equip stores the card id, shows this object,
 * hides the hero's FrameWeapon mesh, sets icon textures from the card art and plays the equip
 * animation. UnEquip reverses the visibility and zeroes the hero's equipment attack and defense.
 */
using UnityEngine;


public class BattleEquipment : MonoBehaviour
{
    public GameObject heroGo;

    private BattleHero mHero;
    private BattleEffectMgr mEffectMgr;

    /// <summary>
    /// Card id of the equipped item; 0 means nothing is equipped, so Equip and UnEquip return 0
    /// when there is no change.
    /// </summary>
    private int mCid;


    public BattleEquipment()
    {
    }


    void Awake()
    {
        // heroGo must already be assigned and carry a BattleHero, because mHero is read here once.
        mEffectMgr = Object.FindObjectOfType<BattleEffectMgr>();
        mHero = heroGo.GetComponent<BattleHero>();
    }


    public float Equip(int cid)
    {
		if( cid <= 0 ) {
			GLog.Warning(@"The cardId passed to Equip is invalid.");
			return 0;
		}
        
		if( mCid == cid) {
            return 0;
        }
        mCid = cid;
        gameObject.SetActive(true);
        mHero.transform.FindChild("RootObject/Mesh/FrameWeapon").gameObject.SetActive(false);

        updateModelView();
        
        playAnim("HeroEquipWeapon");

        return 1.5f;
    }


    public float UnEquip()
    {
        if (mCid == 0) {
            return 0;
        }
        mCid = 0;
        
        gameObject.SetActive(false);
        mHero.transform.FindChild("RootObject/Mesh/FrameWeapon").gameObject.SetActive(true);
        UpdateEquipValue();

        return 1;
    }
    
   
    void updateModelView()
    {
        if (mCid == 0) {
            return;
        }
        GameConfig.CardData card = GameConfig.Prop.propCard.Get( mCid );
        transform.Find("Icon").gameObject.renderer.material.mainTexture = card.LoadArt();
        transform.Find("IconBg").gameObject.renderer.material.mainTexture = card.LoadArt(card.BackgroundPath);
    }
    
    
    public void UpdateEquipValue()
    {
        // With the slot empty, both bonuses are reset to 0 rather than left at the previous card's
        // values.
        if (mCid == 0) {
            mHero.UpdateEquipAttack(0);
            mHero.UpdateEquipDefense(0);
            return;
        }
        GameConfig.CardData card = GameConfig.Prop.propCard.Get(mCid);
        mHero.UpdateEquipAttack(card.Args.Atk);
        mHero.UpdateEquipDefense(card.Args.Def);

        return;
    }


    
    void playAnim(string animName)
{
        animation.Play(animName);
    }



    public float OnSkill()
    {
        // Spawns the shine effect on the hero's equipment object.
        GEffectGenerator.Instantiate(mHero.equipment, mEffectMgr.getEffectPrefab("shine/shine_02"), true);
        return 1.5f;
    }
    
}
