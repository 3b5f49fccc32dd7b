/*
 * Builds a popup that previews the cards of a stage. UpdateView reads the stage's card set and
 * tactics config and spawns one BattleTacticsShowCard per card into the opponent grid, and also
 * into the own grid when the type is Senior. It then grows each section for extra rows and hides
 * empty sections along with their separator lines. Instance reuses the panel in the scene or
 * creates it from its prefab. Tapping a card opens CardDisplayListPanel on that side's list;
 * tapping any section closes the panel with a scale-down, and popping up or down drives the
 * bootcamp steps.
 */
using UnityEngine;
using GalaxyUtility;

public class BattleTacticsShowPanel : MonoBehaviour 
{
    public enum TacticsType
    {
        Lower = 0,
        Senior = 1,
    }

    public UIGridX mGrid;
    public UIWidget oppWidge;
    public UIGrid oppGrid;
    public GameObject oppLine;
    public UILabel oppTitle;
    public UIWidget ownWidge;
    public UIGrid ownGrid;
    public UILabel ownTitle;
    public GameObject ownLine;
    public UIWidget textWidge;
    public UILabel textTitle;
    public UILabel textTip;

    /// <summary>
    /// Must be set before UpdateView runs. Senior adds order numbers to the cards and enables the
    /// own-cards section; Lower shows only unnumbered opponent cards.
    /// </summary>
    public TacticsType tacticsType;

    /// <summary>
    /// Kept from the last UpdateView so that a card tap can rebuild the full list for its side.
    /// While one is still null, taps on that side do nothing.
    /// </summary>
    int[] oppArray;
    int[] ownArray;
    
    GameObject cardShowPrefab;

    public static BattleTacticsShowPanel Instance
    {
        get
        {
            BattleTacticsShowPanel comp = FindObjectOfType<BattleTacticsShowPanel>();
            if (null == comp)
            {
                comp = Create();
            }

            return comp;
        }
    }

    static BattleTacticsShowPanel Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Battle/Battle_Tactics_ShowPanel");
        GameObject go = NGUITools.AddChild(root.gameObject, prefab);
        go.name = "BattleTacticsShowPanel(Clone)";
        // AddMissingComponent keeps a BattleTacticsShowPanel already on the prefab root, or adds
        // one if the prefab lacks it.
        return NGUITools.AddMissingComponent<BattleTacticsShowPanel>(go);
    }

    public void Hide()
    {
        Transform mainContainer = transform.FindChild("MainContainer");
        // PopupScale plays the shrink on MainContainer and then destroys the whole panel object,
        // not only the container.
        PopupScale.ScaleDownAndDestory(mainContainer.gameObject, this.gameObject);
    }

    void Awake()
    {
        // Loaded once per panel and reused for every card cell UpdateView spawns.
        cardShowPrefab = Resources.Load<GameObject>("Prefabs/UI/Battle/Battle_Tactics_CardShow");

        UIEventListener.Get(oppWidge.gameObject).onClick = new UIEventListener.VoidDelegate(HidePanel);
        UIEventListener.Get(ownWidge.gameObject).onClick = new UIEventListener.VoidDelegate(HidePanel);
        UIEventListener.Get(textWidge.gameObject).onClick = new UIEventListener.VoidDelegate(HidePanel);

        // These hooks run when MainContainer finishes scaling in and out.
        transform.Find("MainContainer").GetComponent<PopupScale>().onPopup = OnPopup;
        transform.Find("MainContainer").GetComponent<PopupScale>().onPopdown = OnPopdown;
    }

    void OnPopup()
    {
        BootcampStep step = null;
        // Takes the first step, in manager order, that is active, not yet executed and an intro
        // step for battle tactics. It runs that step only if the step's own condition passes; when
        // no step matches, nothing happens.
        foreach (BootcampStep data in BootcampStepMgr.Instance.Data)
        {
            if (data.IsActive &&
                !data.Executed &&
                data is BootcampStepIntroBattleTactics)
            {
                step = data;
                break;
            }
        }

        if (step != null && step.CheckCondition())
        {
            step.Execute();
        }
    }

    void OnPopdown()
    {
        // Once the panel has been popped down, control passes to the bootcamp manager to execute
        // its steps.
        BootcampStepMgr.Instance.ExecuteAll();
    }

    public void HidePanel(GameObject go)
    {
        Hide();
    }

    public void UpdateView(int stage)
    {
        // The stage id must exist in the stage config. Each call adds more cells and more widget
        // height on top of what is there and clears nothing from earlier calls.
        GameConfig.StageData stageData = GameConfig.Prop.propStage.Get(stage);
       

        //Check select first or next cardset
        bool isSelect;
        // isSelect is true when the stage differs from the one PlayerData.NextStage returns for
        // the current fight stage and elite flag. In that case the Next card set is shown; for the
        // matching stage the First one is shown.
        isSelect = !(stage == PlayerData.NextStage(PlayerData.FightStage, PlayerData.inElite));

        int setId;
        if (isSelect)
        {
            setId = stageData.Next;
        }
        else
        {
            setId = stageData.First;
        }

        
        GameConfig.CardSetData cardset = GameConfig.Prop.propCardSet.Get(setId);
        int[] cardArray = cardset.Cards;
        oppArray = cardArray;
        // num holds the card count. order starts at -1, meaning no sequence, until the Senior
        // branch reads one.
        int num = 0;
        int order = -1;
        num = cardArray.Length;

        //OppInfo
        if (num > 0)
        {

            //senior tactics, showing sequences of opp
            if (tacticsType == TacticsType.Senior)
            {
                // Order labels work like this: the first OppSequence cards are numbered 1, 2, ...
                // and the rest show "?". For example, OppSequence 2 with four cards gives 1, 2, ?,
                // ?. A sequence of 0 or less marks every card "?".
                order = stageData.Tactics.OppSequence;
                string orderStr = string.Empty;

                // The widget already holds one row of five, and each extra row adds 135. Seven
                // cards give 7/5 = 1 extra row, so the height grows by 135.
                int lineNum = this.GetLineByMaxNum(num, 5);
                oppWidge.height += lineNum * 135;//cell height
                for (int i = 0; i < num; i++)
                {
                    if (order > 0)
                    {
                        if (i < order)
                        {
                            orderStr = (i + 1).ToString();
                        }
                        else
                        {
                            orderStr = "?";
                        }
                    }
                    else
                    {
                        orderStr = "?";
                    }


                    GameObject goCardShow = NGUITools.AddChild(oppGrid.gameObject, cardShowPrefab);
                    BattleTacticsShowCard compCardShow = goCardShow.GetComponent<BattleTacticsShowCard>();

                    if (compCardShow)
                    {
                        compCardShow.UpdateView(BattleTacticsShowCard.Owner.OPP, BattleTacticsShowCard.SelfType.NONE, cardArray[i], orderStr, OnShowCardClick);
                    }
                }

                // The title text comes from a localization key. AddMissingComponent reuses the
                // label's UILocalize if it already has one.
                UILocalize locOppTitle = NGUITools.AddMissingComponent<UILocalize>(oppTitle.gameObject);
                locOppTitle.key = "Label_237";
            }
            else
            {
                int lineNum = this.GetLineByMaxNum(num, 5);
                oppWidge.height += lineNum * 135;//cell height
                for (int i = 0; i < num; i++)
                {
                    GameObject goCardShow = NGUITools.AddChild(oppGrid.gameObject, cardShowPrefab);
                    BattleTacticsShowCard compCardShow = goCardShow.GetComponent<BattleTacticsShowCard>();

                    if (compCardShow)
                    {
                        compCardShow.UpdateView(BattleTacticsShowCard.Owner.OPP, BattleTacticsShowCard.SelfType.NONE, cardArray[i], string.Empty, OnShowCardClick);
                    }
                }

                UILocalize locOppTitle = NGUITools.AddMissingComponent<UILocalize>(oppTitle.gameObject);
                locOppTitle.key = "Label_244";
            }
            
            
        }
        else
        {
            // With no opponent cards the section is hidden, which later also skips its separator
            // line and grid reposition.
            oppWidge.gameObject.SetActive(false);
        }

        //If senior, check own info
        if (tacticsType == TacticsType.Senior)
        {
            // selfType and num are reset to 0, so a stage without own tactics cards falls through
            // to hiding the own section.
            int selfType = 0;
            num = 0;

            if (stageData.Tactics != null &&
                stageData.Tactics.SelfCards != null)
            {
                cardArray = stageData.Tactics.SelfCards;
                ownArray = cardArray;
                num = cardArray.Length;
                order = -1;
                selfType = stageData.Tactics.SelfType;
            }

            //OwnInfo
            if (num > 0)
            {
                // SelfType 1 numbers the own cards by SelfSequence, the same way as the
                // opponent's. SelfType 2 shows them unnumbered, and any other value hides the
                // section.
                if (selfType == 1)
                {
                    order = stageData.Tactics.SelfSequence;
                    string orderStr = string.Empty;

                    int lineNum = this.GetLineByMaxNum(num, 5);
                    ownWidge.height += lineNum * 135;//cell height
                    for (int i = 0; i < num; i++)
                    {
                        if (order > 0)
                        {
                            if (i < order)
                            {
                                orderStr = (i + 1).ToString();
                            }
                            else
                            {
                                orderStr = "?";
                            }
                        }
                        else
                        {
                            orderStr = "?";
                        }


                        GameObject goCardShow = NGUITools.AddChild(ownGrid.gameObject, cardShowPrefab);
                        BattleTacticsShowCard compCardShow = goCardShow.GetComponent<BattleTacticsShowCard>();

                        if (compCardShow)
                        {
                            compCardShow.UpdateView(BattleTacticsShowCard.Owner.SELF, BattleTacticsShowCard.SelfType.ONE, cardArray[i], orderStr, OnShowCardClick);
                        }
                    }

                    UILocalize locOwnTitle = NGUITools.AddMissingComponent<UILocalize>(ownTitle.gameObject);
                    locOwnTitle.key = "Label_238";
                }
                else if (selfType == 2)
                {
                    int lineNum = this.GetLineByMaxNum(num, 5);
                    ownWidge.height += lineNum * 135;//cell height
                    for (int i = 0; i < num; i++)
                    {
                        GameObject goCardShow = NGUITools.AddChild(ownGrid.gameObject, cardShowPrefab);
                        BattleTacticsShowCard compCardShow = goCardShow.GetComponent<BattleTacticsShowCard>();

                        if (compCardShow)
                        {
                            compCardShow.UpdateView(BattleTacticsShowCard.Owner.SELF, BattleTacticsShowCard.SelfType.TWO, cardArray[i], string.Empty, OnShowCardClick);
                        }
                    }

                    UILocalize locOwnTitle = NGUITools.AddMissingComponent<UILocalize>(ownTitle.gameObject);
                    locOwnTitle.key = "Label_239";
                }
                else
                {
                    ownWidge.gameObject.SetActive(false);
                }
            }
            else
            {
                ownWidge.gameObject.SetActive(false);
            }
        }
        else
        {
            ownWidge.gameObject.SetActive(false);
        }


        //tips
        if (string.IsNullOrEmpty(stageData.Tactics.Content))
        {
            ownLine.SetActive(false);
            textWidge.gameObject.SetActive(false);
        }
        else
        {
            textTitle.text = stageData.Tactics.Title;
            textTip.text = ColorSkillComment(stageData.Tactics.Content);
        }

        // A section's separator line is hidden when no visible section follows it; for example,
        // opponent cards alone drop oppLine. The grids then lay out the cells just added.
        if (oppWidge.gameObject.activeSelf)
        {
            if (!ownWidge.gameObject.activeSelf &&
                !textWidge.gameObject.activeSelf)
            {
                oppLine.SetActive(false);
            }

            oppGrid.repositionNow = true;
        }

        if (ownWidge.gameObject.activeSelf)
        {
            if(!textWidge.gameObject.activeSelf)
            {
                ownLine.SetActive(false);
            }

            ownGrid.repositionNow = true;
        }

        // The outer grid lays the sections out again once the hidden ones have dropped out.
        mGrid.repositionNow = true;
    }

    /// <summary>
    /// Returns the number of rows beyond the first for a given per-row count, which is ceil(num /
    /// per) - 1, with 0 for no cards. For five per row: 5 cards give 0, 6 give 1, 10 give 1, 11
    /// give 2.
    /// </summary>
    int GetLineByMaxNum(int _num, int _everyLineNum)
    {
        int lineNum = _num / _everyLineNum;

        if (lineNum >= 1 && 0 == _num % _everyLineNum)
        {
            lineNum--;
        }
        
        return lineNum;
    }

    string ColorSkillComment(string comment)
    {
        // Makes two passes through StrUtility.ColorString: first with the '$' marker and the NGUI
        // colour [CC66FF], then with '<' and [3399FF].
        string needColor = StrUtility.ColorString(comment, '$', "[CC66FF]");
        return StrUtility.ColorString(needColor, '<', "[3399FF]");
    }

    void OnShowCardClick(BattleTacticsShowCard.Owner owner, int cardID)
    {
        if (owner == BattleTacticsShowCard.Owner.OPP)
        {
            if (oppArray != null)
            {
                System.Collections.Generic.List<int> cards = new System.Collections.Generic.List<int>(oppArray);
                // IndexOf finds the first matching entry, so with duplicate ids the first copy is
                // the one focused. An id not in the list gives -1.
                int index = cards.IndexOf(cardID);
                CardDisplayListPanel inst = CardDisplayListPanel.Instance;
                inst.UpdateView(cards, index);
            }
        }
        else
        {
            if (ownArray != null)
            {
                System.Collections.Generic.List<int> cards = new System.Collections.Generic.List<int>(ownArray);
                int index = cards.IndexOf(cardID);

                //show self holder
                for (int i = 0; i < cards.Count; i++)
                {
                    if (cards[i] < 0)
                    {
                        cards[i] = -PlayerData.Xcard;
                    }
                }

                CardDisplayListPanel inst = CardDisplayListPanel.Instance;
                inst.UpdateView(cards, index);
            }
        }

        
    }
}
