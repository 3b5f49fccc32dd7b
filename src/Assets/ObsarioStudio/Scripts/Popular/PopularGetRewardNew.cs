/*
 * Same reward popup built from a different prefab, with a description label under the title. It
 * keeps the base class's counting, animation, confirm and close behaviour.
 */
using UnityEngine;

public class PopularGetRewardNew : PopularFastFinishReward
{
	private UILabel labelDesc;

	/// <summary>
	/// Hides the base Instance so lookup and creation use this type and prefab, with the same reuse
	/// and cancel rule.
	/// </summary>
	public static PopularGetRewardNew Instance
	{
		get
		{
			PopularGetRewardNew popularGetRewardNew = FindObjectOfType<PopularGetRewardNew>();
			if (popularGetRewardNew == null || popularGetRewardNew.destroyed)
			{
				return Create();
			}
			popularGetRewardNew.invalid = false;
			return popularGetRewardNew;
		}
	}

	private static PopularGetRewardNew Create()
	{
		UIRoot topRoot = NGUIHelper.GetTopRoot();
		GameObject original = Resources.Load<GameObject>("Prefabs/UI/NewGetReward/Popularl_Get_Reward_New");
		GameObject gameObject = NGUITools.AddChild(topRoot.gameObject, original);
		return gameObject.GetComponent<PopularGetRewardNew>();
	}

	protected override void Awake()
	{
		// The description label is found before base.Awake caches the shared widgets.
		labelDesc = base.transform.Find("MainContainer/Title/Label").GetComponent<UILabel>();
		base.Awake();
	}

	protected void Init(int num, string title, string desc, GameConfig.StageDataReward reward, CommitCallBack cb)
	{
		labelDesc.text = desc;
		// Sets the description, then runs the base Init, which also counts the reward kinds.
		Init(num, title, reward, cb);
	}

	public static void Create(int num, string title, string desc, GameConfig.StageDataReward reward, CommitCallBack cb = null)
	{
		PopularGetRewardNew instance = Instance;
		instance.Init(num, title, desc, reward, cb);
	}
}
