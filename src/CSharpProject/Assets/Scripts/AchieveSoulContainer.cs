/*
 * Shows a popup with two buttons: one loads the Train scene, and the other opens
 * CardOneClickSelectContainer unless BootcampMgr blocks it. Instance reuses a live popup or
 * instantiates the prefab under the top UI root. Hide only sets a flag, which the next Update
 * turns into a single scale-down, close sound and destroyed mark.
 */
using UnityEngine;

public class AchieveSoulContainer : MonoBehaviour
{
	public AudioClip openSound;
	public AudioClip closeSound;
	
	protected bool	invalid;
	protected bool	destroyed;
	
	public static AchieveSoulContainer Instance
	{
		get
		{
			AchieveSoulContainer _container = GameObject.FindObjectOfType<AchieveSoulContainer>();
			
			// A popup whose destroyed flag is set is replaced by a new one, because that flag is
			// never cleared.
			if (_container == null || _container.destroyed)
			{
				_container = AchieveSoulContainer.Create();
			}
			else
			{
				_container.invalid = false;
			}

			return _container;
		}
	}
	
	private static AchieveSoulContainer Create()
	{
		UIRoot root = NGUIHelper.GetTopRoot();
		GameObject prefab = Resources.Load<GameObject>(@"Prefabs/UI/Shop/Achieve_Soul_Container");
		GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
		
		return obj.GetComponent<AchieveSoulContainer>();
	}
	
	private void OnClickButtonTrain(GameObject go)
	{
		Application.LoadLevel("Train");
	}
	
	void OnClickButtonDecompose(GameObject go)
	{
		// When the check returns true, the decompose window is not opened.
		if (BootcampMgr.Instance.CheckBlockById(10036, true)) {
			return;
		}

		CardOneClickSelectContainer.Open();
	}
	
	public void Hide()
	{
		invalid	= true;
	}
	
	public void DestoryBluredBgDelay()
	{
		UIBluredBackground.DestoryBluredBgDelayed(gameObject, 0.1f);
	}
	
	private void Awake()
	{
		UIEventListener.Get(base.transform.FindChild("MainContainer/AnchorCenter/BtnTrain").gameObject).onClick	= OnClickButtonTrain;
		UIEventListener.Get(base.transform.FindChild("MainContainer/AnchorCenter/BtnDecompose").gameObject).onClick	= OnClickButtonDecompose;
	}
	
	void Start ()
	{
		NGUITools.PlaySound(openSound);
	}
	
	void Update()
	{
		// destroyed blocks a second scale-down and close sound on later frames.
		if (invalid && !destroyed)
		{
			
			PopupScale.ScaleDownAndDestory(base.transform.FindChild("MainContainer").gameObject, base.gameObject);
			NGUITools.PlaySound(closeSound);
			
			destroyed = true;
		}
	}
}
