/*
 * Shows a loading indicator only when an operation outlasts a short delay, keeps it up for a
 * minimum time, and reports a timeout. The static Begin and End methods drive one shared instance,
 * which is found in the scene or built from a prefab. Begin stamps beginTime, and Update turns
 * that into showTime once MinShowTime has passed. End clears beginTime; Update then hides the
 * panel after it has been visible for at least MinLoadingTime, or after MaxLoadingTime, in which
 * case it also calls the fail callback.
 */
using UnityEngine;

public class Loading : MonoBehaviour {
	private float beginTime;

	private float showTime;

	private float MinShowTime = 0.4f;

	private float MinLoadingTime = 0.6f;

	private float MaxLoadingTime = 20;

    public delegate void OnLoadingFail();

    public OnLoadingFail onLoadingFail;
    
    private UISprite ani;

    public static Loading Instance
    {
        get
        {
            Loading loading = FindObjectOfType<Loading>();

            if (loading == null)
            {
                loading = Create();
            }
            return loading;
        }	
    }

    private static Loading Create()
    {
        UIRoot uiRoot = NGUIHelper.GetTopRoot();
		
        GameObject go = Resources.Load ("Prefabs/UI/Loading") as GameObject;
        GameObject ins = NGUITools.AddChild (uiRoot.gameObject, go);
        ins.transform.localScale = Vector3.one;

		return ins.GetComponent<Loading>();
    }

    // Use this for initialization
    void Awake()
    {
        ani = transform.Find("ani").GetComponent<UISprite>();

		show (false);
    }
	
    // Update is called once per frame
    void Update()
    {
		float mTime = Time.time;

		// Example with the default 0.4: Begin at t=10 shows the panel at 10.4, and End at 10.5
		// hides it at 11.0 (0.6 after showing). If End comes before 10.4, the panel never appears.
		if (showTime > 0) {//正在显示
						
						float second = mTime - showTime;
						if (beginTime == 0 && second >= MinLoadingTime) {
								//正常关闭
								show (false);
								
								showTime = 0;
								
						} else if (second > MaxLoadingTime) {
								//超时关闭，走超时流程
								show (false);
								
								showTime = 0;
								
								beginTime = 0;

								if(onLoadingFail != null){
										onLoadingFail();
								}
						}
				} else if (beginTime > 0 && (mTime - beginTime) >= MinShowTime) {//还没显示
                        //显示
						show (true);
						
						showTime = mTime;


				}
    }

	private void show(bool visible){
        // The sprite component is re-enabled on show because HideAni only disables the component
        // and leaves its object active.
        if (visible)
        {
            ani.enabled = true;
            gameObject.GetComponent<UITopPanel>().SetToTop();
        }
		ani.gameObject.SetActive(visible);
		
		collider2D.enabled = visible;
	}

    private void begin()
    {
        // Only the first Begin since the last End stamps the time, so repeated calls do not push
        // the delay back.
        if (beginTime == 0)
        {
            beginTime = Time.time;
        }

        gameObject.GetComponent<UITopPanel>().SetToTop();
    }

    private void end()
    {
		beginTime = 0;
    }

    private void hideAni()
    {
        ani.enabled = false;
    } 
    
    public static void Begin(float minShowTime = 0.4f, OnLoadingFail fail = null)
    {
		Loading loading = Instance;
		
		loading.begin();
		
		// The delay and the fail callback belong to each call, so a later Begin overwrites those
		// set by an earlier one.
		loading.MinShowTime = minShowTime;

        loading.onLoadingFail = fail;
		

    }

    public static void End()
    {
        Instance.end();
    }

    public static void HideAni()
    {
        Instance.hideAni();
    }
}
