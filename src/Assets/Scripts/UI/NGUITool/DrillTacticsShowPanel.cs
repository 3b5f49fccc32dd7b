/*
 * Builds a drill's tactics briefing popup with three stacked areas: the opponent's card set as
 * clickable cards, the player's own card sets, and an optional title and tip text. Instance
 * returns a live panel or loads one under the top UI root. UpdateView fills the areas, grows each
 * area's height per extra row, hides empty areas and trailing divider lines, and asks the grids to
 * reposition. Clicking any area closes the panel through a PopupScale scale-down. PopupScale's
 * popup and popdown callbacks advance bootcamp tutorial steps.
 */
using UnityEngine;
using System.Collections.Generic;
using GalteNo;


public class DrillTacticsShowPanel : MonoBehaviour
{
    private UIGridX mGrid;

    private UIWidget oppWidge;
    private UIGrid oppGrid;
    private UILabel oppTitle;

    private UIWidget ownWidge;
    private UIGrid ownGrid;
    private UILabel ownTitle;

    private UIWidget textWidge;
    private UILabel textTitle;
    private UILabel textTip;
    
    private GameObject oppLine;
    private GameObject ownLine;
    
    /// <summary>
    /// Holds the opponent card ids from the last UpdateView, so OnShowCardClick can open the full
    /// list at the clicked card.
    /// </summary>
    private int[] oppArray;
    private int[] ownArray;

    private GameObject cardShowPrefab;
    private GameObject cardSetPrefab;

    #region Instance

    public static DrillTacticsShowPanel Instance
    {
        get
        {
            DrillTacticsShowPanel instance = UnityEngine.Object.FindObjectOfType<DrillTacticsShowPanel>();
            if (instance == null)
            {
                instance = Create();
            }
            return instance;
        }
    }

    private static DrillTacticsShowPanel Create()
    {
        UIRoot uiRoot = NGUIHelper.GetTopRoot();
        
        GameObject go = Resources.Load<GameObject>("Prefabs/UI/Drill/Drill_Tactics_ShowPanel");
       
        GameObject instance = NGUITools.AddChild(uiRoot.gameObject, go);
        instance.name = "DrillTacticsShowPanel(Clone)";

        // AddMissingComponent attaches the panel script if the prefab does not already carry it.
        return NGUITools.AddMissingComponent<DrillTacticsShowPanel>(instance);
    }

    public void Hide()
    {
        Transform transform = this.transform.FindChild("MainContainer");
        PopupScale.ScaleDownAndDestory(transform.gameObject, this.gameObject);
    }

    #endregion

    #region MonoBehaviour function

    void Awake()
    {
        mGrid = transform.Find("MainContainer/Grid").GetComponent<UIGridX>();

        oppWidge = mGrid.transform.Find("OppArea").GetComponent<UIWidget>();
        oppGrid = oppWidge.transform.Find("Grid").GetComponent<UIGrid>();
        oppTitle = oppWidge.transform.Find("Title").GetComponent<UILabel>();
        oppLine = oppWidge.transform.Find("Line").gameObject;

        ownWidge = mGrid.transform.Find("OwnArea").GetComponent<UIWidget>();
        ownGrid = ownWidge.transform.Find("Grid").GetComponent<UIGrid>();
        ownTitle = ownWidge.transform.Find("Title").GetComponent<UILabel>();
        ownLine = ownWidge.transform.Find("Line").gameObject;

        textWidge = mGrid.transform.Find("TextArea").GetComponent<UIWidget>();
        textTitle = textWidge.transform.Find("Title").GetComponent<UILabel>();
        textTip = textWidge.transform.Find("TextTip").GetComponent<UILabel>();

        cardShowPrefab = Resources.Load<GameObject>("Prefabs/UI/Battle/Battle_Tactics_CardShow");
        cardSetPrefab = Resources.Load<GameObject>("Prefabs/UI/Drill/Drill_Tactics_CardSet");
        
        UIEventListener.Get(oppWidge.gameObject).onClick = HidePanel;
        UIEventListener.Get(ownWidge.gameObject).onClick = HidePanel;
        UIEventListener.Get(textWidge.gameObject).onClick = HidePanel;

        // Opening and closing the container fire the bootcamp hooks below.
        transform.Find("MainContainer").GetComponent<PopupScale>().onPopup = OnPopup;
        transform.Find("MainContainer").GetComponent<PopupScale>().onPopdown = OnPopdown;
    }

    private void OnPopup()
    {
        BootcampStep closeStep = null;
        // Only the first active, not yet executed battle-tactics intro step is taken, and it runs
        // only if its condition holds.
        foreach (BootcampStep step in BootcampStepMgr.Instance.Data)
        {
            if (step.IsActive && step.Executed == false && step is BootcampStepIntroBattleTactics)
            {
                closeStep = step;
                break;
            }
        }

        if (closeStep != null && closeStep.CheckCondition())
        {
            closeStep.Execute();
        }
    }

    private void OnPopdown()
    {
        // Closing the panel lets every pending bootcamp step run through ExecuteAll.
        BootcampStepMgr.Instance.ExecuteAll();
    }

    public void HidePanel(GameObject go)
    {
        Hide();
    }

    #endregion

    public void UpdateView(int drillId)
    {
        GameConfig.DrillData drill = GameConfig.Prop.propDrill.Get(drillId);
        GameConfig.CardSetData data = GameConfig.Prop.propCardSet.Get(drill.Cardset); 
        int[] arr = data.Cards;
        oppArray = arr;
        int num = 0;
        num = arr.Length;

        if (num > 0)
        {
            // Opponent rows hold 5 cards at 135 units each. With 12 cards, 2 extra rows are added,
            // growing the area by 270.
            int extralLine = GetLineByMaxNum(num, 5);
            oppWidge.height += extralLine * 135;
            
            for (int i = 0; i < num; ++i)
            {
                GameObject go = NGUITools.AddChild(oppGrid.gameObject, cardShowPrefab);
                BattleTacticsShowCard comp = go.GetComponent<BattleTacticsShowCard>();
                if (comp)
                {
                    // Every card reports clicks to OnShowCardClick with the OPP owner and its card
                    // id.
                    comp.UpdateView(BattleTacticsShowCard.Owner.OPP, BattleTacticsShowCard.SelfType.NONE, arr[i], string.Empty,OnShowCardClick);
                }
            }
            UILocalize localize = NGUITools.AddMissingComponent<UILocalize>(oppTitle.gameObject);
            localize.key = "Label_244";
        }
        else
        {
            oppWidge.gameObject.SetActive(false);
        }

        num = 0;
        if (drill.Tactics.SelfCardSets != null)
            num = drill.Tactics.SelfCardSets.Length;
        if (num > 0)
        {
            // Own rows hold 3 sets at 190 units each. With 7 sets, 2 extra rows add 380.
            int extralLine = GetLineByMaxNum(num, 3);
            ownWidge.height += extralLine * 190;
            for (int k = 0; k < num; ++k)
            {
                GameObject go = NGUITools.AddChild(ownGrid.gameObject, cardSetPrefab);
                DrillTacticsCardSet comp = go.GetComponent<DrillTacticsCardSet>();
                if (comp)
                {
                    comp.UpdateView(drill.Tactics.SelfCardSets[k]);
                }
            }
            UILocalize localize = NGUITools.AddMissingComponent<UILocalize>(ownTitle.gameObject);
            localize.key = "Label_345";
        }
        else
        {
            ownWidge.gameObject.SetActive(false);
        }

        // Without tip content, the text area is hidden, and so is the own area's divider, since
        // nothing follows it.
        if ( string.IsNullOrEmpty(drill.Tactics.Content))
        {
            ownLine.SetActive(false);
            textWidge.gameObject.SetActive(false);
        }
        else
        {
            textTitle.text = drill.Tactics.Title;
            textTip.text = ColorComment(drill.Tactics.Content);
        }

        // An area's divider stays only if a visible area follows it, so the last visible area
        // never shows one.
        if (oppWidge.gameObject.activeSelf)
        {
            if (!ownWidge.gameObject.activeSelf && !textWidge.gameObject.activeSelf)
            {
                oppLine.SetActive(false);
            }
            oppGrid.repositionNow = true;
        }
        if (ownWidge.gameObject.activeSelf)
        {
            if (!textWidge.gameObject.activeSelf)
            {
                ownLine.SetActive(false);
            }
            ownGrid.repositionNow = true;
        }

        // The outer grid repositions after the inner heights change, so the stacked areas account
        // for the grown heights.
        mGrid.repositionNow = true;
    }

    /// <summary>
    /// Returns the rows beyond the first, that is ceil(n/per)-1. With per 5: 5 gives 0, 6 gives 1,
    /// 10 gives 1, 11 gives 2. Zero also gives 0.
    /// </summary>
    int GetLineByMaxNum(int _num,int _everyLineNum)
    {
        int line = _num / _everyLineNum;
        if(line >=1 &&  _num % _everyLineNum ==0)
        {
            --line;
        }

        return line;
    }
    string ColorComment(string comment)
    {
        string text = GalaxyUtility.StrUtility.ColorString(comment, '$', "[CC66FF]");
        return GalaxyUtility.StrUtility.ColorString(text, '<', "[3399FF]");
    }
    void OnShowCardClick(BattleTacticsShowCard.Owner owner, int cardID)
    {
        if (owner == BattleTacticsShowCard.Owner.OPP)
        {
            if (oppArray != null)
            {
                List<int> oppList = new List<int>(oppArray);
                // IndexOf takes the first match for a repeated id, so the list opens at that copy.
                int oppIndex = oppList.IndexOf(cardID);
                CardDisplayListPanel obj = CardDisplayListPanel.Instance;
                obj.UpdateView(oppList, oppIndex);
            }
        }
        else
        {
            if (ownArray != null)
            {
                List<int> ownList = new List<int>(ownArray);
                int ownIndex = ownList.IndexOf(cardID);
                for (int i = 0; i < ownList.Count; i++)
                {
                    if (ownList[i] < 0)
                        ownList[i] = -PlayerData.Xcard;
                }
                CardDisplayListPanel obj = CardDisplayListPanel.Instance;
                obj.UpdateView(ownList, ownIndex);
            }
        }
    }
}
