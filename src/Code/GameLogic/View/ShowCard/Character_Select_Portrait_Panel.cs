/*
 * Builds and runs the portrait picker popup. UpdateView reads every photo from the config table
 * and splits them into photos the player can already use and locked photos grouped by unlock type.
 * It fills four stacked sections with PortraitSelection cells and grows each section's height by
 * its extra rows. Cells call back into the panel: Hide closes it, and ShowPortraitAchievement pops
 * up an achievement view that hides itself after three seconds or on a click. SuccessActivate
 * moves a purchased portrait from the buy section to the usable one and resizes both. Instance
 * returns the existing panel or instantiates the prefab.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SelectPortraitPanel : MonoBehaviour
{
    public UIGridX mGrid;
    public UIWidget useGridWidget;
    public UIGrid useGrid;
    public GameObject useLine;

    public UIWidget buyGridWidget;
    public UIGrid buyGrid;
    public GameObject buyLine;

    public UIWidget achieveGridWidget;
    public UIGrid achieveGrid;
    public GameObject achieveLine;

    public UIWidget passGridWidget;
    public UIGrid passGrid;
    public UIScrollView mScrollView;//滚动界面

    private GameObject portraitPrefab;

    public PortraitAchievementShow showPartraitAchevement;//点成就头像后, 底部显示的成就显示界面

    //所有头像 数组
    private List<GameConfig.PhotoData> allPhotosArray = new List<GameConfig.PhotoData>();
    //选择使用的头像数组
    private List<GameConfig.PhotoData> useArray = new List<GameConfig.PhotoData>();
    //购买激活的头像数组s
    private List<GameConfig.PhotoData> buyArray = new List<GameConfig.PhotoData>();
    //成就激活的头像数组
    private List<GameConfig.PhotoData> AchieveArray = new List<GameConfig.PhotoData>();
    //通关激活的头像数组
    private List<GameConfig.PhotoData> PassArray = new List<GameConfig.PhotoData>();

    /// <summary>
    /// Reuses a SelectPortraitPanel already in the scene and instantiates one only when none is
    /// found.
    /// </summary>
    public static SelectPortraitPanel Instance
    {
        get
        {
            SelectPortraitPanel panel = GameObject.FindObjectOfType<SelectPortraitPanel>();
            if (panel == null)
            {
                panel = Create();
            }
            return panel;
        }
    }

    private static SelectPortraitPanel Create()
    {
        UIRoot topRoot = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Character/Select_Portrait_Panel");

        // The panel is parented under the topmost NGUI root. AddMissingComponent keeps the
        // prefab's own SelectPortraitPanel if the prefab already carries one.
        GameObject portraitPanel = NGUITools.AddChild(topRoot.gameObject, prefab);
        portraitPanel.name = "SelectPortraitPanel(Clone)";//因为外部需要获取
        return NGUITools.AddMissingComponent<SelectPortraitPanel>(portraitPanel);
    }
    public void Hide()
    {
        // MainContainer is shrunk and the whole panel object is destroyed after the animation. The
        // character info panel's modify-photo button is then re-enabled.
        Transform mainContainerTrans = transform.FindChild("MainContainer");
        PopupScale.ScaleDownAndDestory(mainContainerTrans.gameObject, gameObject);
        CharacterInfoPanel _CharacterInfoPanel = GameObject.FindObjectOfType<CharacterInfoPanel>();
        if (_CharacterInfoPanel != null)
        {
            _CharacterInfoPanel.EnableBtnModifyPhoto(true);
        }
     }
    void Awake() 
    {
        allPhotosArray = new List<GameConfig.PhotoData>();
        buyArray = new List<GameConfig.PhotoData>();
        AchieveArray = new List<GameConfig.PhotoData>();
        PassArray = new List<GameConfig.PhotoData>();

        portraitPrefab = Resources.Load<GameObject>("Prefabs/UI/Character/Portrait_Selection");

        // Clicking the background of any of the four sections closes the panel. Clicks on portrait
        // cells go to the cells' own handlers.
        UIEventListener.Get(useGridWidget.gameObject).onClick = HidePanel;
        UIEventListener.Get(buyGridWidget.gameObject).onClick = HidePanel;
        UIEventListener.Get(achieveGridWidget.gameObject).onClick = HidePanel;
        UIEventListener.Get(passGridWidget.gameObject).onClick = HidePanel;

        // When the popup scale animation ends, the outer grid is repositioned so the sections are
        // stacked again.
        GetComponentInChildren<PopupScale>().onPopup = OnPopupScale;
    }
    void OnPopupScale()
    {
        mGrid.repositionNow = true;
    }
    public void HidePanel(GameObject go)
    {
        Hide();
    }
    //初始化界面
    public void UpdateView()
    {
        //头像数据组
        List<int> canUsePhotoList = PlayerData.CanUsePhotoList;
        //所有头像数据表
        for (int i = 1; i <= GameConfig.Prop.propPhoto.Count; i++)
        {
            GameConfig.PhotoData _PhotoData = GameConfig.Prop.propPhoto.Get(i);
            allPhotosArray.Add(_PhotoData);
        }
        //把所有头像分成四类:选择使用,购买激活,成就激活,通关激活
        if (allPhotosArray.Count > 0)
        {
            for (int i = 0; i < allPhotosArray.Count; i++)
            {
                GameConfig.PhotoData _PhotoData = allPhotosArray[i];
                // A photo whose Art id is in the player's usable list goes to the usable section
                // whatever its Type. Locked photos with a Type other than 1, 2 or 3 are not shown.
                if (!canUsePhotoList.Contains(_PhotoData.Art))
                {
                    if (_PhotoData.Type == 1)
                    {
                        buyArray.Add(_PhotoData);
                    }
                    else if (_PhotoData.Type == 2)
                    {
                        AchieveArray.Add(_PhotoData);
                    }
                    else if (_PhotoData.Type == 3)
                    {
                        PassArray.Add(_PhotoData);
                    }
                }
                else
                {
                    useArray.Add(_PhotoData);
                }
            }
        }

        //用来记录打开界面中头像的行数(每行显示5个头像)
        int everyLineNum = 5;


        //一,显示使用头像
        int useNum = useArray.Count;

        if (useNum > 0)
        {
            int maxLine = GetLineByMaxNum(useNum, everyLineNum);
            // The prefab height holds one row, and each extra row adds 100. For example, 7 usable
            // photos give GetLineByMaxNum(7, 5) = 1, so the section grows by 100.
            useGridWidget.height += maxLine * 100;
            for (int i = 0; i < useArray.Count; i++)
            {
                GameConfig.PhotoData _PhotoData = useArray[i];
                GameObject go = NGUITools.AddChild(useGrid.gameObject, portraitPrefab);
                go.transform.localScale = new Vector3(0.7f, 0.7f, 1);
                PortraitSelection _PortraitSelection = go.GetComponent<PortraitSelection>();
                // Only the photo whose Art equals the player's current Photo is shown as in use,
                // with the light ring.
                if (_PhotoData.Art == PlayerData.Photo)
                {
                    _PortraitSelection.UpdateView(this, PortraitSelection.PortraitState.Using, _PhotoData);
                }
                else
                {
                    _PortraitSelection.UpdateView(this, PortraitSelection.PortraitState.NonUseButOpen, _PhotoData);
                }
            }
        }
        else
        {

            useGridWidget.gameObject.SetActive(false);
        }

        //二,显示购买激活头像
        int buyNum = buyArray.Count;
        if (buyNum > 0)
        {
            int maxLine = GetLineByMaxNum(buyNum, everyLineNum);
            buyGridWidget.height += maxLine * 100;
            for (int i = 0; i < buyArray.Count; i++)
            {
                GameConfig.PhotoData _PhotoData = buyArray[i];
                GameObject go = NGUITools.AddChild(buyGrid.gameObject, portraitPrefab);
                go.transform.localScale = new Vector3(0.7f, 0.7f, 1);
                PortraitSelection _PortraitSelection = go.GetComponent<PortraitSelection>();
                _PortraitSelection.UpdateView(this, PortraitSelection.PortraitState.NotOpen, _PhotoData);
            }
        }
        else
        {
            buyGridWidget.gameObject.SetActive(false);
        }

        //三,显示成就激活头像
        int AchieveNum = AchieveArray.Count;
        if (AchieveNum > 0)
        {
            int maxLine = GetLineByMaxNum(AchieveNum, everyLineNum);
            achieveGridWidget.height += maxLine * 100;
            for (int i = 0; i < AchieveArray.Count; i++)
            {
                GameConfig.PhotoData _PhotoData = AchieveArray[i];
                GameObject go = NGUITools.AddChild(achieveGrid.gameObject, portraitPrefab);
                go.transform.localScale = new Vector3(0.7f, 0.7f, 1);
                PortraitSelection _PortraitSelection = go.GetComponent<PortraitSelection>();
                _PortraitSelection.UpdateView(this, PortraitSelection.PortraitState.NotOpen, _PhotoData);
            }
        }
        else
        {
            achieveGridWidget.gameObject.SetActive(false);
        }

        //四,显示通关激活头像
        int passNum = PassArray.Count;
        if (passNum > 0)
        {
            int maxLine = GetLineByMaxNum(passNum, everyLineNum);
            passGridWidget.height += maxLine * 100;
            for (int i = 0; i < PassArray.Count; i++)
            {
                GameConfig.PhotoData _PhotoData = PassArray[i];
                GameObject go = NGUITools.AddChild(passGrid.gameObject, portraitPrefab);
                go.transform.localScale = new Vector3(0.7f, 0.7f, 1);
                PortraitSelection _PortraitSelection = go.GetComponent<PortraitSelection>();
                _PortraitSelection.UpdateView(this, PortraitSelection.PortraitState.NotOpen, _PhotoData);
            }
        }
        else
        {
            passGridWidget.gameObject.SetActive(false);
        }

        // A section's divider line is hidden when no section below it is visible, so the last
        // visible section has no trailing line. The pass section has no line of its own.
        if (useGridWidget.gameObject.activeSelf)
        {
            if (!buyGridWidget.gameObject.activeSelf &&
                !achieveGridWidget.gameObject.activeSelf &&
                !passGridWidget.gameObject.activeSelf)
            {
                useLine.SetActive(false);
            }
            // Cells are sorted by photo Id through PortraitSort before each grid lays them out.
            useGrid.onCustomSort = PortraitSort;
            useGrid.repositionNow = true;
        }

        if (buyGridWidget.gameObject.activeSelf)
        {
            if (!achieveGridWidget.gameObject.activeSelf &&
               !passGridWidget.gameObject.activeSelf)
            {
                buyLine.SetActive(false);

            }
            buyGrid.onCustomSort = PortraitSort;
            buyGrid.repositionNow = true;
        }

        if (achieveGridWidget.gameObject.activeSelf)
        {
            if (!passGridWidget.gameObject.activeSelf)
            {
                achieveLine.SetActive(false);
            }
            achieveGrid.onCustomSort = PortraitSort;
            achieveGrid.repositionNow = true;
        }

        if (passGridWidget.gameObject.activeSelf)
        {
            passGrid.onCustomSort = PortraitSort;
            passGrid.repositionNow = true;
        }
        mGrid.repositionNow = true;
        StartCoroutine("DelayRepositionScrollView");
    }
    IEnumerator DelayRepositionScrollView()
    {
        // Waiting until the end of the frame lets the grids reposition first, so ResetPosition
        // works on the laid-out content.
        yield return new WaitForEndOfFrame();
        mScrollView.ResetPosition();
    }
    /// <summary>
    /// Returns the rows beyond the first for _num items at _everyLineNum per row, which is
    /// ceil(_num / _everyLineNum) - 1 for positive counts. So 5 gives 0, 6 gives 1, 10 gives 1 and
    /// 11 gives 2. Zero items give 0.
    /// </summary>
    private int GetLineByMaxNum(int _num, int _everyLineNum)
    {
        int maxLine = _num / _everyLineNum;
        if (maxLine >= 1 && _num % _everyLineNum == 0)
        {
            maxLine--;
        }
        return maxLine;
    }

    //某个头像激活成功
    public void SuccessActivate(int _id)
    {
        // The loading indicator from PortraitSelection.OnClickBtnBuyCommit is ended first, even
        // when the id matches no cell.
        Loading.End();

        PortraitSelection _PortraitSelection = null;
        Transform successItemTrans = null;
        //在显示已激活的头像之前,改变此头像的属性
        foreach (Transform trans in buyGrid.GetChildList())
        {
            _PortraitSelection = trans.GetComponent<PortraitSelection>();
            if (_PortraitSelection.mPhotoData.Art == _id)
            {
                successItemTrans = trans;
                break;
            }
        }

        if (successItemTrans != null && _PortraitSelection != null)
        {
            //用来记录打开界面中头像的行数(每行显示5个头像)
            int everyLineNum = 5;

            // Extra-row counts are taken before the lists change, so the height difference can be
            // applied afterwards.
            int useMaxLine = GetLineByMaxNum(useArray.Count, everyLineNum);
            int useoriLine = useMaxLine;
            int useNewLine = 0;

            int buyMaxLine = GetLineByMaxNum(buyArray.Count, everyLineNum);
            int buyoriLine = buyMaxLine;
            int buyNewLine = 0;

            // The same cell object is reused. Its state becomes NonUseButOpen, which switches its
            // click handler to the photo change, and it is then reparented into the usable grid.
            _PortraitSelection.UpdateView(this, PortraitSelection.PortraitState.NonUseButOpen, _PortraitSelection.mPhotoData);

            useGrid.onCustomSort = PortraitSort;
            useGrid.AddChild(successItemTrans);

            useArray.Add(_PortraitSelection.mPhotoData);
            buyArray.Remove(_PortraitSelection.mPhotoData);

            if (buyArray.Count <= 0)
            {
                //整个btnGridGo容器都隐藏
                buyGridWidget.gameObject.SetActive(false);
                if (!achieveGridWidget.gameObject.activeSelf && !passGridWidget.gameObject.activeSelf)
                {
                    useLine.SetActive(false);
                }

                mGrid.repositionNow = true;
            }
            else
            {
                buyGrid.repositionNow = true;

                buyMaxLine = GetLineByMaxNum(buyArray.Count, everyLineNum);
                buyNewLine = buyMaxLine - buyoriLine;
                if (buyNewLine < 0)
                {
                    // buyNewLine is negative here, so the height shrinks. For example, 6 buy
                    // photos (1 extra row) dropping to 5 (0 extra rows) removes 100.
                    buyGridWidget.height += buyNewLine * 100;
                    mGrid.repositionNow = true;
                }
            }

            useMaxLine = GetLineByMaxNum(useArray.Count, everyLineNum);
            useNewLine = useMaxLine - useoriLine;
            // The usable section only gains a cell here, so only growth is applied. For example, 5
            // usable photos (0 extra rows) becoming 6 (1 extra row) adds 100.
            if (useNewLine > 0)
            {
                useGridWidget.height += useNewLine * 100;
                mGrid.repositionNow = true;
            }
        }
    }

    /// <summary>
    /// Orders cells by ascending photo Id. The result is negative when x has the smaller Id.
    /// </summary>
    public int PortraitSort(Transform x, Transform y)
    {
        int xNum = 0;
        int yNum = 0;

        PortraitSelection px = x.transform.GetComponent<PortraitSelection>();
        PortraitSelection py = y.transform.GetComponent<PortraitSelection>();

        xNum = px.mPhotoData.Id;
        yNum = py.mPhotoData.Id;

        return xNum - yNum;
    }

    //展示成就界面
    public void ShowPortraitAchievement(int id)
    {
        // Open hint popups are closed so they do not overlap the achievement view.
        HintNode[] _HintNodeArray = GameObject.FindObjectsOfType<HintNode>();
        foreach (var item in _HintNodeArray)
        {
            item.Hide();
        }

        // Pops the view up from scale 0, overshooting to 1.1 and settling at 1 over 0.3 seconds.
        // The same ScaleAnim component is reused later by the hide animation.
        var act = NGUITools.AddMissingComponent<ScaleAnim>(showPartraitAchevement.gameObject);
        act.minScale = 0;
        act.maxScale = 1.1f;
        act.destScale = 1f;
        act.time = 0.3f;
        act.sclaeCurveType = GCurve.CurveType.POPUP_PANEL;
        act.alphaCurveType = GCurve.CurveType.CONSTANT_ONE;
        act.onAnimFinished = ShowPortraitAchievementFinish;
        act.Play();

        showPartraitAchevement.UpdateView(id);

        // Started by name so HidePortraitAchievement can cancel it with StopCoroutine using the
        // same string.
        StartCoroutine("DelayHidePortraitAchievement");

    }

    public void ShowPortraitAchievementFinish()
    {
        // The background click that hides the view is attached only after the pop-up animation
        // finishes.
        UIWidgetBackground _UIWidgetBackground = showPartraitAchevement.gameObject.GetComponent<UIWidgetBackground>();
        if (_UIWidgetBackground)
        {
            EventDelegate.Add(_UIWidgetBackground.click, new EventDelegate(HidePortraitAchievement));
        }
    }

    IEnumerator DelayHidePortraitAchievement()
    {
        yield return new WaitForSeconds(3);
        HidePortraitAchievement();
    }

    //隐藏成就界面
    public void HidePortraitAchievement()
    {
        // Cancels the pending three-second auto-hide, so it does not run again after a hide
        // triggered by a click.
        StopCoroutine("DelayHidePortraitAchievement");
        UIWidgetBackground _UIWidgetBackground = showPartraitAchevement.gameObject.GetComponent<UIWidgetBackground>();
        if (_UIWidgetBackground)
        {
            // Clearing the click delegates stops each later show from adding another copy of the
            // hide handler.
            _UIWidgetBackground.click.Clear();
        }
        var act = NGUITools.AddMissingComponent<ScaleAnim>(showPartraitAchevement.gameObject);
        act.minScale = 0f;
        act.maxScale = 1.1f;
        act.destScale = 0.01f;
        act.time = 0.3f;
        act.sclaeCurveType = GCurve.CurveType.SCALE_DOWN_PANEL;
        act.alphaCurveType = GCurve.CurveType.SCALE_DOWN_ALPHA;
        act.Play();
    }

    /// <summary>
    /// Checks the config for consistency. Each photo with an AchievementID must have an achievement
    /// whose reward photo equals the portrait Id for that photo's Art, and mismatches are only
    /// logged. It reads allPhotosArray, so it finds nothing before UpdateView has filled that list.
    /// </summary>
    public void CheckAchievePhoto()
    {
        if (allPhotosArray.Count > 0)
        {
            int achieveId = 0;
            foreach (GameConfig.PhotoData _PhotoData in allPhotosArray)
            {
                if (_PhotoData.AchievementID > 0)
                {
                    achieveId = _PhotoData.AchievementID;
                    Achievement achieve = AchievementMgr.Instance.GetItemById(achieveId);
                    if (achieve == null)
                    {
                        GLog.Log(string.Format("<color=red>The achieveID is {0} but the achievement is NULL!</color>", achieveId));
                        // A missing achievement ends the check, so photos after it are not
                        // examined.
                        return;
                    }
                    GameConfig.AchievementData achieveData = achieve.Config;
                    GameConfig.PortraitData _PortraitData = GameConfig.Prop.propPortrait.Get(_PhotoData.Art);
                    if (achieveData.Reward.Photo != _PortraitData.Id)
                    {
                        GLog.Log(string.Format("<color=red>The achieveID is {0}, name is {1} and the achievement reward inconsistent with photo reward!</color>", achieveId, _PortraitData.Name));
                    }
                }
            }
        }
    }
}
