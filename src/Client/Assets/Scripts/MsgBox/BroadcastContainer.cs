/*
 * Shows two kinds of scrolling broadcast in one UI object that is kept across scenes. The top
 * banner slides queued messages leftwards one after another. The bottom panel appears only in the
 * battle world and steps a fixed set of label rows through a list of battle-log strings. The
 * static Create entry points filter by message type and battle state, then call AddTopTextNode or
 * AddBottomTextNode to fill the queue or the log list, and Update drives both views every frame.
 * The PopupScale pop-down callbacks reopen a container that still has content, and UpdateTopView
 * closes the top one once nothing is left.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class BroadcastContainer : MonoBehaviour 
{
	/// <summary>
	/// Node template loaded in Awake; AddTopTextNode makes one copy of it for each queued top
	/// message.
	/// </summary>
	private GameObject prefab;

	private Transform topView;
	private Transform bottomView;
	private Transform bottomMainView;
	/// <summary>
	/// Holds top nodes that are not yet scrolling; UpdateTopView moves its first child into topView
	/// when there is room, so messages show in the order they were added.
	/// </summary>
	private Transform topWaitList; 

    /// <summary>
    /// Read once in Awake from the top panel; UpdateTopView uses it to decide when a node has left
    /// the view and when the next one may enter.
    /// </summary>
    private Vector2 viewSize;

    /// <summary>
    /// Horizontal scroll speed of top nodes, in local units per second.
    /// </summary>
    public float moveSpeed = 5;

    /// <summary>
    /// Shape of one entry in the JSON array passed to AddBottomTextNode; LitJson fills it through
    /// the parameterless constructor and the public properties, and only content is kept.
    /// </summary>
    class BattleLog
    {
        public BattleLog(string content, int time)
        {
            this.content = content;
            this.time = time;
        }

        public BattleLog()
        {
        }

        public string content { get; set; }
        public int time { get; set; }
    }

    public enum Type
    {
        BattleLog = 0,
        System = 1,
        ManualForce = 2,//手动，强制播放
        ManualWeak = 3, //手动，非强制播放
    }

    /// <summary>
    /// Log texts from the last AddBottomTextNode call, in array order; each call replaces the whole
    /// list, and ClickBottom also hands it to BattleLogContainer.
    /// </summary>
    private List<string> battles = new List<string>();
    
    /// <summary>
    /// Maps a row index under bottomView to an index in battles, or to -1 for a row left blank;
    /// initMap rebuilds it for each new list and at each page wrap.
    /// </summary>
    private Dictionary<int, int> map = new Dictionary<int, int>();

    /// <summary>
    /// Counts row refreshes since the last server request; UpdateBottomView uses it to decide when
    /// to ask for a fresh list.
    /// </summary>
    private int step = 0;//进度
    /// <summary>
    /// Both timers start at 1, so with the default duratStopTime the first bottom update refreshes
    /// a row at once instead of waiting out a roll and a pause.
    /// </summary>
    private float currentRollTime = 1;  //滚动时间
    private float currentStopTime = 1;
    public float duratStopTime = 1;
    /// <summary>
    /// Sets only the roll speed, 25 / duratRollTime units per second; the roll always lasts until
    /// currentRollTime reaches 1 second, so the default 0.5 moves each row 50 units.
    /// </summary>
    public float duratRollTime = 0.5f;
    
    private int battleLogIndex = 0;
    /// <summary>
    /// Row under bottomView that gets the next text; it cycles from 0 to childCount - 1.
    /// </summary>
    private int lableIndex = 0;

    /// <summary>
    /// Searches the scene on every access and builds a new container from the prefab when none is
    /// found.
    /// </summary>
    public static BroadcastContainer Instance
    {
        get
        {
            BroadcastContainer instance = FindObjectOfType<BroadcastContainer>();
            if (instance == null)
            {
                instance = Create();
            }

            return instance;
        }
    }

    static BroadcastContainer Create()
    {
        GameObject containerPrefab = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Broadcast_Container1");
        GameObject obj = Instantiate(containerPrefab) as GameObject;
        UIRoot root = NGUIHelper.GetTopRoot();
        // The container takes the top UIRoot's scale and survives scene loads, so one instance
        // serves every scene.
        obj.transform.localScale = root.transform.localScale;
        DontDestroyOnLoad(obj);
        return obj.GetComponent<BroadcastContainer>();
    }

    /// <summary>
    /// 对外主接口
    /// </summary>
    /// <param name="type"></param>
    /// <param name="text"></param>
    public static void Create(Type type, string text)
    {
        // System and ManualWeak are dropped while PlayerData.IsInBattle; ManualForce, BattleLog
        // and any other value go on to the top queue.
        if (type == Type.System || type == Type.ManualWeak)
        {
            //强制播放的话战斗中也可以插
            if (PlayerData.IsInBattle) return;
        }

        Instance.AddTopTextNode(text);
    }

    public static void CreateBattleLog(Type type, string text)
    {
        // Only BattleLog messages reach the bottom panel, and only while in the battle world;
        // others are ignored.
        if (type == Type.BattleLog && PlayerData.IsBattleWorld)
        {
            Instance.AddBottomTextNode(text);
        }
    }

    /// <summary>
    /// Lua使用
    /// </summary>
    /// <param name="intType"></param>
    /// <param name="text"></param>
    public static void Create(int intType, string text)
    {
        // An int with no matching member is neither System nor ManualWeak, so it is queued even
        // during battle, like a forced message.
        Create((Type)intType, text);
    }

	public void AddTopTextNode(string text)
    {
        // The new node goes to the waiting list, not to the view; UpdateTopView brings it in once
        // the previous node has moved far enough.
        GameObject go = NGUITools.AddChild(topWaitList.gameObject, prefab);
        BroadcastNode bnode = go.GetComponent<BroadcastNode>();
        bnode.UpdateView(text);
        Transform main = this.transform.Find("MainContainerTop");
        main.Find("Background").gameObject.SetActive(true);
        main.Find("View").gameObject.SetActive(true);

        // The container pops up only when the view is hidden; if it is already showing, the
        // running scroll picks up the queued node.
        if (!NGUITools.GetActive(topView.gameObject))
        {
            PopupScale.SetActive(main.gameObject, true);
        }
    }

    //解析battlelog
    public void AddBottomTextNode(string text)
    {
        // Expects a JSON array of objects with content and time; a null or empty result leaves the
        // current list and rows untouched.
        List<BattleLog> logs = LitJson.JsonMapper.ToObject<List<BattleLog>>(text);

        if (logs == null || logs.Count == 0) return;
        battles.Clear();

        foreach (BattleLog log in logs)
        {
            battles.Add(log.content);
        }

        // Restarts the row mapping from the newest end of the new list; lableIndex and step are
        // not reset, so the rotation carries on from the current row.
        initMap(battles.Count);
        Transform main = this.transform.Find("MainContainerBottom");
        main.Find("Background").gameObject.SetActive(true);
        main.Find("View").gameObject.SetActive(true);
        if (!NGUITools.GetActive(bottomView.gameObject))
        {
            PopupScale.SetActive(main.gameObject, true);
        }
        
    }

    /// <summary>
    /// 建立新的row和label映射
    /// </summary>
    /// <param name="count"></param>
    private void initMap(int count)
    {
        // Rows are mapped downward from index count-1. Count 5 with 3 rows gives {0:4, 1:3, 2:2};
        // count 2 with 3 rows gives {0:1, 1:0, 2:-1}.
        map.Clear();
        for (int i = 0; i < bottomView.childCount; i++)
        {
            if (count - i < 1)
            {
                map.Add(i, -1);//认为此row对应数据为null
            }
            else
            {
                map.Add(i, count-i-1);//认为此row对应数据为count-i-1
            }
        }
    }
	
    void Awake()
    {
        prefab = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Broadcast_Node") as GameObject;
        // Every child is found by path, so the prefab needs MainContainerTop with WaitingList and
        // View, and MainContainerBottom with View.
        topWaitList = this.transform.Find("MainContainerTop/WaitingList");
        topView = this.transform.Find("MainContainerTop/View/");

        bottomMainView = this.transform.Find("MainContainerBottom");
        bottomView = this.transform.Find("MainContainerBottom/View/");

		// Taken from the top panel only and used only by the top scroll.
		viewSize = topView.GetComponent<UIPanel>().GetViewSize();

        // When a container finishes popping down, these callbacks reopen it if content is still
        // present.
        this.transform.Find("MainContainerTop").GetComponent<PopupScale>().onPopdown = OnTopPopDown;
        this.transform.Find("MainContainerBottom").GetComponent<PopupScale>().onPopdown = OnBottomPopDown;
    }

    void ClickBottom(GameObject go)
    {
        // Works as a toggle: an open BattleLogContainer is hidden; otherwise one is obtained and
        // shown with the current log list.
        BattleLogContainer bc = FindObjectOfType<BattleLogContainer>();
        if (bc != null)
        {
            bc.Hide();
            return;
        }

        bc = BattleLogContainer.Instance;
        bc.UpdateView(battles);
    }
	
	private void OnTopPopDown()
	{
		// Content may still be queued or in view while the pop-down runs; popping back up keeps it
		// from being left in a hidden container.
		if (topWaitList.childCount > 0 || topView.childCount > 0)
		{
            Transform main = this.transform.Find("MainContainerTop");
			PopupScale.SetActive(main.gameObject, true);
		}
	}

	private void OnBottomPopDown()
	{
        if (bottomView.childCount > 0)
        {
            Transform main = this.transform.Find("MainContainerBottom");
            PopupScale.SetActive(main.gameObject, true);
        }
	}
	
	void Update()
    {
        // The top banner scrolls in every state; the bottom panel is activated and advanced only
        // in the battle world and is hidden elsewhere.
        this.UpdateTopView(topView, topWaitList);

        if (PlayerData.IsBattleWorld)
        {
            if (!bottomMainView.gameObject.activeSelf)
            {
                bottomMainView.gameObject.SetActive(true);
            }
            this.UpdateBottomView(bottomView);
            return;
        }

        if (bottomMainView.gameObject.activeSelf)
        {
            bottomMainView.gameObject.SetActive(false);
        }
    }

    //滚动顶部广播信息
    void UpdateTopView(Transform mView, Transform mWaitList)
    {
        if (!NGUITools.GetActive(mView.gameObject)) return;

        // This frame's leftward move; moveSpeed 5 at 60 fps gives about 0.083 units per frame.
        float delta = Time.deltaTime * moveSpeed;

        int count = 0;
        List<Transform> removeRequests = new List<Transform>();
        foreach (Transform t in mView)
        {
            Vector3 pos = t.localPosition;
            pos.x -= delta;
            t.localPosition = pos;

            BroadcastNode bnode = t.GetComponent<BroadcastNode>();
            int width = bnode.GetWidth();

            // A node is dropped once pos.x + width is below minus half the view width; with an
            // 800-wide view and a 300-wide node, that is when x < -700.
            if (pos.x + width + viewSize.x * 0.5f < 0)
            {
                removeRequests.Add(t);
            }
            else
            {
                count++;
            }
        }

        // Destroying after the loop keeps the child collection from changing while it is
        // enumerated.
        foreach (Transform toRemove in removeRequests)
        {
            NGUITools.Destroy(toRemove.gameObject);
        }

        bool canAdd = true;

        if (count > 0)
        {
            canAdd = false;
            // The next waiting node may enter only when this node's x + width is past minus a
            // fifth of the view width; with view 800 and width 300, that is when x < -460.
            Transform t = mView.GetChild(count - 1);
            BroadcastNode bnode = t.GetComponent<BroadcastNode>();
            int width = bnode.GetWidth();
            
            Vector3 pos = t.localPosition;
            if (pos.x + width < -(viewSize.x / 5))
            {
                canAdd = true;
            }
        }
  
        // At most one waiting node is admitted per frame, and it is counted so the container stays
        // open.
        if (canAdd)
        {
            if (mWaitList.childCount > 0)
            {
                Transform t = mWaitList.GetChild(0);
                // Reparenting moves the node into the scrolling view, and MarkParentAsChanged lets
                // NGUI re-resolve the widget's panel.
                t.parent = mView;
                NGUITools.MarkParentAsChanged(t.gameObject);
                count++;
            }
        }

        // With nothing visible and nothing admitted, the top container closes; OnTopPopDown
        // reopens it if a message is waiting.
        if (count == 0)
        {
            Transform main = this.transform.Find("MainContainerTop");
            PopupScale.SetActive(main.gameObject, false);
        }
    }

    //滚动底部广播信息
    void UpdateBottomView(Transform mView)
    {
        // Alternates two phases. While currentRollTime < 1 s, every row slides down. Then, after a
        // pause of duratStopTime, one row is lifted back to y = 50 and given the next text, so
        // rows cycle through the panel like a ticker.
        int labelCount = mView.childCount;

        // Relies on map holding an entry for every row, which initMap sets up when a list arrives.
        if (!NGUITools.GetActive(mView.gameObject)) return;
        if (currentRollTime >= 1) //滚动时间大于1 停止时间开始
        {
            currentStopTime += Time.deltaTime;
            if (currentStopTime >= duratStopTime)
            {
                currentRollTime = 0;
                currentStopTime = 0;

                // The row's data index is read before the page remap below changes map.
                int infoIndex = map[lableIndex];
                Transform tra = mView.GetChild(lableIndex);

                var pos1 = tra.localPosition;
                pos1.y = 50; //偏移值
                tra.localPosition = pos1;

                lableIndex += 1;
                battleLogIndex += 1;

                // After the last row, lableIndex wraps to 0 and the next page is mapped.
                lableIndex = (lableIndex > labelCount - 1) ? 0 : lableIndex;
                //换一页时 重新映射
                if (lableIndex == 0)
                {
                    int startIndex = 0;
                    // Continues with the page below the current one, or starts again from the
                    // newest when fewer than labelCount entries remain. With 5 entries and 3 rows,
                    // map[0] = 4 gives startIndex 2 and map {0:1, 1:0, 2:-1}; then map[0] = 1
                    // gives startIndex 5 and the first page again.
                    if (map[0] - labelCount >= 0)
                    {
                        startIndex = map[0] - labelCount + 1;
                    }
                    else
                    {
                        startIndex = battles.Count;
                    }

                    initMap(startIndex);
                }

                battleLogIndex = (battleLogIndex > battles.Count - 1) ? 0 : battleLogIndex;

                if (infoIndex >= 0)
                {
                    UILabel chatLabel = tra.GetComponent<UILabel>();

                    string wrappedText;
                    // Wraps to the label's height; if the text does not fit, its last character is
                    // replaced by an ellipsis.
                    bool didFitInOne = chatLabel.Wrap(battles[infoIndex], out wrappedText, chatLabel.height);
                    if (!didFitInOne)
                    {
                        wrappedText = wrappedText.Substring(0, wrappedText.Length - 1);
                        wrappedText += "...";
                    }

                    chatLabel.text = wrappedText;
                }
                else
                {
                    // Rows mapped to -1 are blanked, so they scroll through empty.
                    tra.GetComponent<UILabel>().text = null;
                }

                step++;

                // Asks the server for a new list once every entry has been shown. With fewer
                // entries than rows, it waits until step / labelCount is 2; with 2 entries and 3
                // rows, that happens at step 6.
                if (step >= battles.Count)
                {
                    if (battles.Count >= labelCount)
                    {
                        step = 0;
                        Server.Send(NetProtocol.Server.getWorldBattleBroadCast());
                        Debug.Log("get again...");
                    }
                    else if (step / labelCount == 2)
                    {
                        step = 0;
                        Server.Send(NetProtocol.Server.getWorldBattleBroadCast());
                        Debug.Log("get again...");
                    }
                }

            }
        }
        else
        {
            currentRollTime += Time.deltaTime;

            //维持label轮播   
            for (int i = 0; i < labelCount; i++)
            {
                Transform tf = mView.GetChild(i);
                var pos = tf.localPosition;
                // Every row moves at the same rate, so their spacing is kept during the roll.
                pos.y -= 25 / duratRollTime * Time.deltaTime;
                tf.localPosition = pos;
            }
        }
    }

    void OnEnable()
    {
        // Clears top nodes left in the view whenever the object is enabled, walking from the last
        // child back; nodes in the waiting list stay queued.
        int count = topView.childCount;
        for (int i = count; i > 0; i--)
        {
            Transform t = topView.GetChild(i - 1);
            NGUITools.Destroy(t.gameObject);
        }
    }
}
