/*
 * Shows the activity popup as one shared instance, created from a prefab on demand. Hide closes it
 * with a scale-down animation that starts in the next Update.
 */
using UnityEngine;

public class ActivityContainer : MonoBehaviour 
{
    public AudioClip openSound;
    public AudioClip closeSound;

    protected bool invalid = false;
    protected bool destroyed = false;

	static public ActivityContainer Instance
	{
		get
		{
            // An instance that is already closing is not reused; a new one is created instead.
            // Reading Instance also clears invalid, which cancels a Hide that Update has not
            // handled yet.
            ActivityContainer instance = FindObjectOfType<ActivityContainer>();
            if(instance == null || instance.destroyed)
			{
				instance = Create();
			}
			else
			{
				instance.invalid = false;
			}
			return instance;
		}
	}
	
	static private ActivityContainer Create()
	{
		GameObject parent;
        MainContainer mainContainer = FindObjectOfType<MainContainer>();
		// Parents the popup under the main container when present, and under the top UI root
		// otherwise.
		if(mainContainer != null)
		{
			parent = mainContainer.gameObject;
		}
		else
		{
			parent = NGUIHelper.GetTopRoot().gameObject;
		}
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Activity/Activity_Container");
        GameObject go = NGUITools.AddChild(parent, prefab);
        return go.GetComponent<ActivityContainer>();
	}
	
	public void Hide()
	{
		invalid = true;

        ScaleAnim scaleAnim = transform.GetComponentInChildren<ScaleAnim>();
        if (scaleAnim != null)
            scaleAnim.enabled = true;
        scaleAnim = null;

        BootcampStepMgr.Instance.ExecuteAll();
	}

    UIShortcutContainerActivity mShortcutContainer;

    void Awake()
    {
        mShortcutContainer = GetComponent<UIShortcutContainerActivity>();
    }

    void Start()
    {
        NGUITools.PlaySound(openSound);

        PlayerData.LoadExtraTab();
    }
	
	void Update()
	{
	    // destroyed keeps the close from starting twice.
	    if(invalid && !destroyed)
	    {
            PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
            NGUITools.PlaySound(closeSound);
            
            destroyed = true;
	    }
	}

    public void UpdateView()
    {
        StartCoroutine(mShortcutContainer.UpdateView());
    }

    public void UpdateNewByActivityId(int actID)
    {
        UIShortcutActivity shortcut = mShortcutContainer.GetShortcutById(actID);
        if(shortcut != null)
        {
            shortcut.UpdateNew();
        }
    }
}
