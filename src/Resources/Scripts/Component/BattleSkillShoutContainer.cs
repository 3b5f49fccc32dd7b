/*
 * Holds two shout banners, with key true for the left anchor and false for the right. UpdateView
 * looks up the skill and hero config, builds the portrait UV rect (falling back to the full
 * texture), hides the other side and plays the shout on the chosen side.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleSkillShoutContainer : MonoBehaviour
{
	/// <summary>
	/// Covers the whole texture.
	/// </summary>
	public static Rect defaultUVRect = new Rect(0f, 0f, 1f, 1f);

    private Dictionary<bool, BattleSkillShout> dict = new Dictionary<bool, BattleSkillShout>();
	
	public void Hide()
	{
		NGUITools.Destroy(gameObject);
	}

	void Awake()
	{
		dict.Add(true, transform.Find("AnchorLeft/Battle_Skill_Shout").GetComponent<BattleSkillShout>());
		dict.Add(false, transform.Find("AnchorRight/Battle_Skill_Shout").GetComponent<BattleSkillShout>());
	}

	private void UpdateView(bool isActive, int heroId, int skillId)
	{
		GameConfig.SkillData skillProp = GameConfig.Prop.propSkill.Get(skillId);
		GameConfig.CardData heroProp = GameConfig.Prop.propCard.Get(heroId);

		// data
		string portraitPath = heroProp.ArtPath;
		Rect rect = defaultUVRect;
		if (null != heroProp.UVRect)
		{
			rect = new Rect(heroProp.UVRect.Left, heroProp.UVRect.Top, heroProp.UVRect.Width, heroProp.UVRect.Height);
		}
		string name = skillProp.SkillName;

        // Only one side is shown at a time.
        BattleSkillShout otherShout  = dict[!isActive];
        otherShout.gameObject.SetActive(false);

		BattleSkillShout shout = dict[isActive];
		shout.UpdateView(portraitPath, rect, false, name);
		shout.gameObject.SetActive(true);
	}

}
