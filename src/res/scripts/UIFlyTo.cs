/*
 * Plays a reward burst in NGUI. It spawns num copies of a prefab on a separate top panel and
 * scatters each to a random or evenly spaced point around this object. It then flies the copies
 * one at a time to a target, where each arrival pulses the target's scale, plays a sound and
 * destroys the copy. Execute runs both phases through InvokeRepeating: explodeOneSprite fills
 * mSpriteList, which flyOneSprite reads by index. The static Begin helpers attach the component,
 * load the prefab, map the amount to a copy count and cap it at 20. When the run ends,
 * executeFinishFunc destroys the panel and calls onAnimFinished.
 */
using UnityEngine;
using System.Collections.Generic;



public class UIFlyTo : MonoBehaviour 
{
	public float scale = 1.0f;

	public bool explode = true;
	public bool fly = true;

	public float hoverTime = -1.1f;
	public float explodeTime = 1.6f;
	public float explodeInterval = 0.0001f;
	public float explodeRadiusMin = 50.0f;
	public float explodeRadiusMax = 80.0f;

	public float flyInterval = 0.05f;
	public float flyTime = 0.5f;
	public float fadeInTime = 0.5f;

	public delegate void OnAnimFinished();
	public OnAnimFinished onAnimFinished = null;

	private GameObject mSpritePanel;

	private List<GameObject> mSpriteList = new List<GameObject>();


	public GameObject prefab = null;
	public GameObject target = null;
	public int num = 1;

	public AnimationCurve explodeCurve;
	public bool equalDivide = false;
	public AnimationCurve flyCurve;
	
	public AnimationCurve fadeInCurve;

	public AudioClip audioExplode;
	public AudioClip audioGain;

	[HideInInspector]
	public bool animFinished = false;

	private int mCurExplodeIndex = 0;
	private int mCurFlyIndex = 0;
	private float mFlyingTime = 0.0f;

	private static Dictionary<string , int> mo;

	/// <summary>
	/// The panel sits under the top root rather than under this object. Execute recreates it when
	/// executeFinishFunc has destroyed it on an earlier run.
	/// </summary>
	void Awake()
	{
		mSpritePanel = NGUITools.AddChild(NGUIHelper.GetTopRoot().gameObject);
		mSpritePanel.AddComponent<UIPanel>();
		mSpritePanel.AddComponent<UITopPanel>();

		flyCurve = GCurve.GetCurve("SCurve");
		fadeInCurve = GCurve.GetCurve("SCurve");
		explodeCurve = GCurve.GetCurve("Speed Down Sharp");
	}

	public void Execute()
	{
		mCurExplodeIndex = 0;
		mCurFlyIndex = 0;
		mFlyingTime = flyTime;
		mSpriteList.Clear();

		if(mSpritePanel == null)
		{
			mSpritePanel = NGUITools.AddChild(NGUIHelper.GetTopRoot().gameObject);
			mSpritePanel.AddComponent<UIPanel>();
			mSpritePanel.AddComponent<UITopPanel>();
		}

		mSpritePanel.GetComponent<UITopPanel>().SetToTop();

		if(explode)
		{
			NGUITools.PlaySound(audioExplode);

			InvokeRepeating("explodeOneSprite" , 0.0f , explodeInterval);

			if(fly)
				InvokeRepeating("flyOneSprite" , (num-1)*explodeInterval + explodeTime + hoverTime , flyInterval);
		}else
		{
			if(fly)
				InvokeRepeating("flyOneSprite" , 0.0f , flyInterval);
		}
		
	}


	public void FlyTo(GameObject _prefab , GameObject _target , int _num , float _scale = 1.0f)
	{
		prefab = _prefab;
		target = _target;
		num = _num;
		scale = _scale;

		Execute();
	}

	private void explodeOneSprite()
	{
		if(mCurExplodeIndex < num)
		{
			Vector2 _pivot = NGUIHelper.GetPivotOffsetFromCenter(this.gameObject);
			
			GameObject go = NGUITools.AddChild(mSpritePanel , prefab);
			go.transform.localScale = prefab.transform.localScale*scale;
			go.transform.position = this.transform.position;
			go.transform.localPosition -= new Vector3(_pivot.x,_pivot.y,0);
			
			UITransformTo objTransform  = NGUITools.AddMissingComponent<UITransformTo>(go);
			objTransform.curveX = explodeCurve;
			objTransform.curveX2 = explodeCurve;
			objTransform.curveY = explodeCurve;
			objTransform.curveY2 = explodeCurve;
			
			Vector3 offset = calcRandomOffset(equalDivide);
			offset = offset + go.transform.localPosition;
			
			objTransform.TransformToLocal(offset, explodeTime);
			
			TweenColorAnim anim = NGUITools.AddMissingComponent<TweenColorAnim>(go);
			anim.PlayAlphaOnly(0.0f, 1.0f, fadeInTime, fadeInCurve);
			
			mSpriteList.Add(go);
			
			
			++mCurExplodeIndex;
			
		}else
		{
			// This branch runs on the tick after the last spawn. Without a fly phase, the fade-out
			// waits explodeTime so the scatter can finish.
			CancelInvoke("explodeOneSprite");
			mCurExplodeIndex = 0;

			if(!fly)
				Invoke("fadeoutAndFinish" , explodeTime);
		}
	}

	private void fadeoutAndFinish()
	{

		TweenColorAnim tw = NGUITools.AddMissingComponent<TweenColorAnim>(mSpritePanel);
		tw.PlayAlphaOnly(1.0f, 0.0f, 0.3f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN), NGUIHelper.EventDelegate(executeFinishFunc));
	}

	private Vector3 calcRandomOffset( bool equalDivide = false)
	{
		float r = Random.Range(explodeRadiusMin , explodeRadiusMax);
		float a = 0.0f;
		if(equalDivide)
		{
			// With equalDivide the angle steps by 2π/num in spawn order, so num 4 gives 0, 90, 180
			// and 270 degrees. The radius stays random between min and max.
			a = Mathf.PI	*	2.0f *  mCurExplodeIndex /num;
		}else
		{
			a = Random.Range(0.0f , 2.0f * Mathf.PI);
		}

		return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), 0);
	}

	private void flyOneSprite()
	{
		if(mCurFlyIndex < num)
		{
			GameObject go;

			if(explode)
			{
				if( mCurFlyIndex >= mSpriteList.Count)
				{
					GLog.Error("list index out of range. flyOneSprite()");
				}

				go = mSpriteList[mCurFlyIndex];
			}else
			{
				// Without the explode phase, copies are created here under this object instead of
				// on the panel.
				go = NGUITools.AddChild(this.gameObject , prefab);
				go.transform.localScale = prefab.transform.localScale;
			}

			UITransformTo objTransform  = NGUITools.AddMissingComponent<UITransformTo>(go);
			objTransform.curveX = flyCurve;
			objTransform.curveX2 = flyCurve;
			objTransform.curveY = flyCurve;
			objTransform.curveY2 = flyCurve;
			objTransform.TransformTo(target.transform.position, flyTime);
			
			// Each copy gets its own one-shot callback that carries the copy as its parameter, so
			// onReachDest destroys the right object.
			EventDelegate ed		= new EventDelegate(onReachDest);
			ed.oneShot				= true;
			ed.parameters[0].obj	= go;
			objTransform.onReachDest.Add(ed);

			++mCurFlyIndex;
			
		}else
		{
			CancelInvoke("flyOneSprite");
			
			// Finishing waits one full flight after the last launch, so the last copy has arrived
			// before the panel is destroyed.
			Invoke("executeFinishFunc",mFlyingTime);
		}
	}

	private void executeFinishFunc()
	{
		animFinished = true;

		// Destroying the panel also removes every copy still parented to it.
		Destroy(mSpritePanel);

		if(onAnimFinished != null)
			onAnimFinished();
	}

	private void onReachDest(GameObject go = null)
	{
		UIScaleAnim scale = NGUITools.AddMissingComponent<UIScaleAnim>(target);
		scale.Play(Vector3.one,new Vector3(1.2f,1.2f,1.2f), 0.3f);
		
		NGUITools.PlaySound( audioGain );

		Destroy(go);
	}

	/// <summary>
	/// Explode only: copies scatter with no target, and then the whole panel fades out.
	/// </summary>
	public static void BeginExplodeOnly(GameObject sourceObject , string prefabPath , int num, AudioClip audioExplode = null)
	{
		begin(sourceObject , null , prefabPath , num , audioExplode , null , true , false);
	}

	public static GameObject Begin(GameObject sourceObject , GameObject targetObject , string prefabPath , int num, AudioClip audioExplode = null , AudioClip audioGain = null)
	{
		return begin(sourceObject , targetObject , prefabPath , num , audioExplode , audioGain , true , true);
	}

	private static GameObject begin(GameObject sourceObject , GameObject targetObject , string prefabPath , int num, AudioClip audioExplode , AudioClip audioGain , bool explode , bool fly)
	{
		// An existing UIFlyTo on the source is reused, so a new call overwrites its settings.
		UIFlyTo ut = NGUITools.AddMissingComponent<UIFlyTo>(sourceObject);
		
		GameObject prefab = Resources.Load<GameObject>(prefabPath);
		
		ut.audioExplode = audioExplode;
		ut.audioGain = audioGain;
		ut.explode = explode;
		ut.fly = fly;

		// Converts the requested reward amount into a copy count for each known prefab; any other
		// path keeps num unchanged.
		switch(prefabPath)
		{
		case "Prefabs/UI/Battle/BattleResultCoin":			//coin 
			{
				num = GalaxyUtility.SysUtility.RewardFlyCoinNum(num);
				break;
			}
		case "Prefabs/UI/Battle/BattleResultIngot":			//ingot
			{
				num = GalaxyUtility.SysUtility.RewardFlyIngotNum(num);
				break;
			}
		case "Prefabs/UI/Battle/BattleResultExp":			//exp
			{
				num = GalaxyUtility.SysUtility.RewardFlyExpNum(num);
				break;
			}
		case "Prefabs/UI/Battle/BattleResultScore":			//Score
			{
				num = GalaxyUtility.SysUtility.RewardFlyScoreNum(num);
				break;
			}
		case "Prefabs/UI/Battle/BattleResultBlackDiamond":			//BlackDiamond
			{
				num = GalaxyUtility.SysUtility.RewardFlyBlackDiamondNum(num);
				break;
			}
		case "Prefabs/UI/Battle/BattleResultIron":			//Iron
			{
				num = GalaxyUtility.SysUtility.RewardFlyIronNum(num);
				break;
			}
		case "Prefabs/UI/Battle/BattleResultMinePower":			//MinePower
			{
				num = GalaxyUtility.SysUtility.RewardFlyMinePowerNum(num);
				break;
			}
		case "Prefabs/UI/Battle/BattleResultFragment":			//Fragment
			{
				num = GalaxyUtility.SysUtility.RewardFlyFragmentNum(num);
				break;
			}
		default:
			break;
		
		}

		// No more than 20 copies are spawned, whatever the amount.
		if(num>=20)
		{
			num=20;
		}

		ut.FlyTo(prefab , targetObject , num , 1.0f);
		
		// Returns the loaded prefab, not the spawned copies.
		return prefab;
	}
}
