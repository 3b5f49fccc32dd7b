/*
 * Shows barrage texts scrolling right to left across ten lanes on one shared panel. Create routes
 * each BarrageItem to the panel, which is found in the scene or instantiated on first use.
 * AddBarrageText picks the first lane whose labels have moved far enough left. If there is none,
 * it queues the text behind the labels of a rotating fallback lane. It then tweens the text past
 * the left edge at that lane's speed. EnableAllBarrage pauses and resumes the tweens, and
 * HideAllBarrage sets every label's alpha while isShow carries that state to new labels.
 */
using UnityEngine;


public class ShowBarragePanel : MonoBehaviour {
    private GameObject prefab;
    private Transform labelParent;
	
	/// <summary>
	/// One speed in units per second for each of the ten lanes, indexed by lane number minus 1.
	/// </summary>
	public float[] speeds = {
		220,240,230,240,250,220,240,230,240,250
	};
	
	/// <summary>
	/// Fallback lane used when every lane is busy; it cycles from 1 to 10.
	/// </summary>
	private int defaultIndex = 1;

    private bool isShow = true;
	
	public static void Create(BarrageItem textItem){
		Instance.AddBarrageText(textItem);
	}

    public static ShowBarragePanel Instance {
		get {
			ShowBarragePanel instance = FindObjectOfType<ShowBarragePanel>();
			if (instance == null) instance = Create();
			return instance;
        }
      }

    private static ShowBarragePanel Create() {

        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Barrage/Show_Barrage_Panel");

        UIRoot ui = NGUIHelper.GetTopRoot();
        // The panel is not parented; it copies the root's scale and layer instead.
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        go.transform.localScale = ui.transform.localScale;

        int topLayer = ui.gameObject.layer;
        if(go.layer != topLayer) {
            NGUITools.SetLayer(go, topLayer);
        }

        return go.GetComponent<ShowBarragePanel>();
    }

	
	
    void Awake() {
		prefab = Resources.Load<GameObject>("Prefabs/UI/Barrage/Barrage_Label");
		labelParent = transform.Find("LabelArea");
    }


    public void EnableAllBarrage(bool isActive) {
        TweenPosition[] tps = labelParent.GetComponentsInChildren<TweenPosition>();
    
        foreach(TweenPosition tp in tps) {
            tp.enabled = isActive;
        }
    }

    public void HideAllBarrage(bool isActive) {
        isShow = isActive;

        UILabel[] labels = labelParent.GetComponentsInChildren<UILabel>();
        foreach(UILabel label in labels) {
            NGUIHelper.SetAlpha(label.gameObject, isActive ? 1 : 0);
        }

    }

	public void AddBarrageText(BarrageItem textItem){
		BarrageLabel[] barrageLabels  = labelParent.GetComponentsInChildren<BarrageLabel>();
        int index = 0;
		// The start x falls between 380 and 529, because the int Range excludes 200.
		int x = 330 + Random.Range(50, 200);
        int defaultX = x;
		
        if (barrageLabels != null) {
            for (int count = 1; count <= 10; ++count) {
                bool ok = true;
                
                foreach(var label in barrageLabels) {
                    if( label != null && label.Index == count){
						Vector3 pos = label.transform.localPosition;
	                    // A lane counts as busy while any of its labels still has its right edge
	                    // plus a 50-unit gap beyond x = 320.
	                    if( pos.x + label.TextLabel.width + 50 > 320){
	                        ok = false;
	                    }
                    }

                    if( label != null && label.Index == defaultIndex){
                        Vector3 pos = label.transform.localPosition;
                        // defaultX becomes the rightmost edge plus 50 among the fallback lane's
                        // labels, so a queued text starts behind them.
                        int temp = (int)pos.x + label.TextLabel.width + 50;
                        if( temp > defaultX) defaultX = temp;
                    }
                }

                if (ok) {
                    index = count;
                    break;
                }
            }
        }

        if (index == 0) {
            index = defaultIndex;
            // For example, a fallback-lane label at x 300 with width 120 gives a defaultX of 470
            // and a start x between 520 and 669.
            x = defaultX + Random.Range(50, 200);
			defaultIndex = (defaultIndex + 1) > 10 ? 1 : defaultIndex+1;
        }

        GameObject go = NGUITools.AddChild(labelParent.gameObject, prefab);
		BarrageLabel BarrageLabel = go.GetComponent<BarrageLabel>();
		BarrageLabel.UpdateView(textItem, index);
		int width = BarrageLabel.TextLabel.width;
        // Lanes 1 to 5 run down from the top (lane 3 sits at y = -120), and lanes 6 to 10 run up
        // from -960 (lane 6 sits at -920).
        int y = index <= 5 ? 0-index*40 : -960+(index-5) * 40;
		
        Vector3 from =  new Vector3(x, y, 0);
		Vector3 to = new Vector3(-300-width, y, 0);

        go.transform.localPosition = from;
        
        TweenPosition tweenPos = NGUITools.AddMissingComponent<TweenPosition>(go);
        tweenPos.from = from;
        tweenPos.to = to;
        float speed = speeds[index-1];
		// For example, a width of 100 moving from x 400 to -400 at lane 1's speed of 220 takes 800
		// / 220, about 3.6 seconds.
		float duration = Mathf.Abs(from.x - to.x) / speed;
        tweenPos.duration = duration;
        tweenPos.onFinished.Add(new EventDelegate(BarrageLabel.AnimaFinish));

        // New labels take the current visibility state set by HideAllBarrage.
        NGUIHelper.SetAlpha(go, isShow ? 1 : 0);


    }
}
