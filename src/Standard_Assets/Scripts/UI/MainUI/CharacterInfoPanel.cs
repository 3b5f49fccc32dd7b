/*
 * Shows a profile popup for either the local player or another player. It holds the name, rank,
 * win rate, points, id and portrait, a card-collection progress bar and a row of showcase cards.
 * mPid decides which player is shown: Awake sets it to the local Pid, Init can replace it with
 * another player's id and data, and IsActive compares it with PlayerData.Pid. Start runs
 * UpdateView once, and Init refreshes again only after Start has run. For the local player the
 * panel also handles renaming, changing the portrait, and buying and editing showcase slots by
 * sending server requests. OnModifyName and OpenCardCollect undo the disabled-button and loading
 * state those requests set.
 */
using UnityEngine;
using JaldeLio;
using System.Collections.Generic;
using JaldeLio.Table;
using System.Collections;

public class CharacterInfoPanel : MonoBehaviour {

    PopupScale popupScale;

    UISprite spriteTitle;     // 自己的/他人的 信息面板标题
    UILabel labelName;
    UILabel labelContestLevel;
    UILabel labelWinRate;
    UILabel labelContestPoint;
    UILabel pIDText;
    UISprite spritePhoto;

    UIButton btnModifyName;
    UIButton btnModifyPhoto;

    ProgressRoll commandersProgress;
    UISlider commandersBgSlider;
    UILabelCounter commanderslabelPoint;

    UIButton btnCardCollect;

    UILabel labelShowCardTitle; // 橱窗卡牌面板标题
    UIShortcutContainerShowCard mShortcutContainer;

    // data
    int mPid;
    int[] mCardColors;    // 卡牌颜色
    int mShowCardNum = 1;
    List<int> mShowCard;

    bool mStarted;
    /// <summary>
    /// True when the panel shows the local player.
    /// </summary>
    public bool IsActive {
        get {
            return mPid == PlayerData.Pid;
        }
    }

    /// <summary>
    /// True while a card-collection request is pending: OnClickBtnCardCollect disables the button
    /// and OpenCardCollect enables it again.
    /// </summary>
    public bool BtnCardCollectClicked {
        get {
            return !btnCardCollect.isEnabled;
        }
    }

    /// <summary>
    /// Each access searches the scene and creates the panel from its prefab only when none exists.
    /// </summary>
    public static CharacterInfoPanel Instance {
        get {
            var ret = GameObject.FindObjectOfType<CharacterInfoPanel>();
            if (ret == null) {
                ret = CharacterInfoPanel.Create();
            }
            return ret;
        }
    }

    public static CharacterInfoPanel Create() {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Character/Character_Info_Panel");
        GameObject go = NGUITools.AddChild(root.gameObject, prefab);
        // The component is added to the new panel only if the prefab does not already carry it.
        return NGUITools.AddMissingComponent<CharacterInfoPanel>(go);
    }
    public void Hide() {
        // Plays the scale-down animation and then destroys the panel.
        PopupScale.ScaleDownAndDestory(popupScale.gameObject, base.gameObject);
    }

    void OnPopupScale() {

    }

    void Awake() {
        popupScale = transform.Find("ScaleContainer").GetComponent<PopupScale>();
        // The popup callback is set to an empty handler.
        popupScale.onPopup = OnPopupScale;

        spriteTitle = transform.Find("ScaleContainer/MainContainer/Title").GetComponent<UISprite>();
        var personArea = transform.Find("ScaleContainer/MainContainer/MessageShowArea/PersonArea");
        labelName = personArea.Find("Name").GetComponent<UILabel>();
        labelContestLevel = personArea.Find("Rank").GetComponent<UILabel>();
        labelWinRate = personArea.Find("WinRate").GetComponent<UILabel>();
        labelContestPoint = personArea.Find("RankPointNum").GetComponent<UILabel>();
        spritePhoto = personArea.Find("Portrait").GetComponent<UISprite>();
        pIDText = personArea.Find("ID").GetComponent<UILabel>();
        btnModifyName = personArea.Find("ButtonName").GetComponent<UIButton>();
        UIEventListener.Get(btnModifyName.gameObject).onClick = OnClickBtnModifyName;
        btnModifyPhoto = personArea.Find("ButtonPortrait").GetComponent<UIButton>();
        UIEventListener.Get(btnModifyPhoto.gameObject).onClick = OnClickBtnModifyPhoto;

        var cardCollectArea = transform.Find("ScaleContainer/MainContainer/MessageShowArea/CollectArea");
        commandersProgress = cardCollectArea.FindChild("Progress").GetComponent<ProgressRoll>();
        commandersBgSlider = cardCollectArea.FindChild("ProgressBg").GetComponent<UISlider>();
        commandersProgress.SetTween(ProgressRoll.TweenDirection.Forward);
        btnCardCollect = cardCollectArea.Find("ButtonCollect").GetComponent<UIButton>();
        UIEventListener.Get(btnCardCollect.gameObject).onClick = OnClickBtnCardCollect;
        commanderslabelPoint = cardCollectArea.FindChild("Progress/Point").GetComponent<UILabelCounter>();
        // "{0:F}" prints a fixed-point number followed by a percent sign.
        commanderslabelPoint.strFormat = "{0:F}%";
        // The factor turns a card count into a percentage, e.g. TotalColor 200 and 50 cards give
        // 50 * 100 / 200 = 25.
        commanderslabelPoint.factor = 100.0f / GameConfig.PropCard.TotalColor;

        labelShowCardTitle = popupScale.transform.Find("MainContainer/CardShowArea/CardShowTitle").GetComponent<UILabel>();
        mShortcutContainer = popupScale.transform.Find("MainContainer/CardShowArea").GetComponent<UIShortcutContainerShowCard>();

        // Defaults to the local player, so a panel with no Init call shows the player's own
        // profile.
        mPid = PlayerData.Pid;
    }

    void Start() {
        UpdateView();
        mStarted = true;
    }

    public void Init(int pid, int[] cardColors, int showCardNum, System.Collections.Generic.List<int> showCard) {
        mPid = pid;
        mCardColors = cardColors;
        mShowCardNum = showCardNum;
        mShowCard = showCard;
        // Before Start, Init only stores the data, because Start will run UpdateView anyway.
        if (mStarted) {
            UpdateView();
        }
    }

    public void UpdateInfo() {
        if (IsActive) {
            labelName.text = PlayerData.Name;
            labelContestLevel.text = PlayerData.ContestTitle;
            spritePhoto.spriteName = PlayerData.PhotoPath;
            // The win rate is stored as a fraction, e.g. 0.625 becomes "62.50%".
            labelWinRate.text = string.Format("{0:F}%", PlayerData.ContestWinRate * 100);
            labelContestPoint.text = PlayerData.ContestPoint.ToString();
            pIDText.text = PlayerData.Pid.ToString();

            spriteTitle.spriteName = "CharacterInfo_OwnTitle";
            labelShowCardTitle.text = GameConfig.Prop.GetText(14006);
        }
        else {
            // 绕了好大一圈, 无语..
            FriendInfo friendInfo = FriendInfoMgr.Instance.GetItemByPid(mPid);
            RankInfo rankInfo = RankContestMgr.Instance.GetItemByPid(mPid);
            // Falls back to a second rank lookup when the first finds no entry.
            if (rankInfo == null)
            {
                rankInfo = RankContestMgr.Instance.GetItemByPidNew(mPid);
            }
            PlayerInfo playerInfo = null;
            LeagueMapContainer leagueContainer = GameObject.FindObjectOfType<LeagueMapContainer>();
            if (leagueContainer != null) {
                playerInfo = leagueContainer.GetPlayerInfoByPid(mPid);
            }
            // A race container overrides a league result, and an open FameMain overrides both.
            RaceMapContainer raceContainer = RaceMapContainer.GetInstance;
            if (raceContainer != null) {
                playerInfo = raceContainer.GetPlayerInfoByPid(mPid);
            }
            FameMain fame = GameObject.FindObjectOfType<FameMain>();
            if (fame != null) {
                playerInfo = FameMgr.Instance.GetPlayerInfoByPid(mPid);
            }

            // Priority is battle data, then friend, then rank, then playerInfo; if none of them
            // applies, the labels keep their previous text.
            if (PlayerData.IsInBattle) {
                var opp = Battle.Instance.oppInfo;
                // Uses the opponent's info when its Pid matches and the player's own battle info
                // otherwise.
                if (opp.Pid != mPid) {
                    opp = Battle.Instance.ownInfo;
                }
                labelName.text = opp.Name;
                labelContestLevel.text = opp.ContestTitle;
                spritePhoto.spriteName = opp.PhotoPath;
                labelWinRate.text = string.Format("{0:F}%", opp.ContestWinRate * 100);
                labelContestPoint.text = opp.ContestPoint.ToString();
                pIDText.text = opp.Pid.ToString();
            } else if (friendInfo != null) {
                labelName.text = friendInfo.Name;
                labelContestLevel.text = friendInfo.ContestTitle;
                spritePhoto.spriteName = friendInfo.PhotoPath;
                labelWinRate.text = string.Format("{0:F}%", friendInfo.ContestWinRate * 100);
                labelContestPoint.text = friendInfo.ContestPoint.ToString();
                pIDText.text = friendInfo.Pid.ToString();
            } else if(rankInfo != null) {
                labelName.text = rankInfo.Name;
                labelContestLevel.text = rankInfo.ContestTitle;
                spritePhoto.spriteName = rankInfo.PhotoPath;
                labelWinRate.text = string.Format("{0:F}%", rankInfo.ContestWinRate * 100);
                labelContestPoint.text = rankInfo.ContestPoint.ToString();
                pIDText.text = rankInfo.Pid.ToString();
            } else if (playerInfo != null) {
                labelName.text = playerInfo.Name;
                labelContestLevel.text = playerInfo.ContestTitle;
                spritePhoto.spriteName = playerInfo.PhotoPath;
                labelWinRate.text = string.Format("{0:F}%", playerInfo.ContestWinRate * 100);
                labelContestPoint.text = playerInfo.ContestPoint.ToString();
                pIDText.text = playerInfo.Pid.ToString();
            }

            spriteTitle.spriteName = "CharacterInfo_OtherTitle";
            labelShowCardTitle.text = GameConfig.Prop.GetText(14007);
        }

        btnModifyName.gameObject.SetActive(IsActive);
        btnModifyPhoto.gameObject.SetActive(IsActive);
    }

    public void UpdateCardsCollect() {
        int sum = GetCardColorCollect();
        // The background slider shows the collected fraction, e.g. 50 of 200 gives 0.25.
        commandersBgSlider.value = (float)sum / GameConfig.PropCard.TotalColor;
        commandersProgress.SetPoint(sum, GameConfig.PropCard.TotalColor);
    }

    public void UpdateShowCards() {
        if (IsActive) {
            mShowCardNum = PlayerData.ShowCardNum;
            mShowCard = PlayerData.ShowCardList;
        }
        mShortcutContainer.UpdateView(IsActive, mShowCardNum, mShowCard);
    }

    void UpdateView() {
        UpdateInfo();
        UpdateCardsCollect();
        UpdateShowCards();
    }

    int GetCardColorCollect() {
        int sum = 0;
        if (IsActive) {
            // For the local player the per-color counts are rebuilt from the opened cards in nine
            // slots indexed by Args.Color.
            mCardColors = new int[9];
            OpenedCardMgr mgr = OpenedCardMgr.Instance;
            foreach (var item in mgr.Data) {
                OpenedCard card = item.Value;
                GameConfig.CardData config = card.Config;
                if (!config.IsHide() && config.ShowColor()) {
                    // Each card counts at most config.Count copies, e.g. Count 3 with 5 owned adds
                    // 3; hidden cards and cards without a shown color are skipped.
                    int count = Mathf.Min(config.Count, card.Num);
                    sum += count;
                    mCardColors[config.Args.Color] += count;
                }
            }
        } else {
            // For another player, the sum is taken from the counts passed to Init.
            foreach (int count in mCardColors) {
                sum += count;
            }
        }
        return sum;
    }

    public void CheckProgressThumb(UISlider uiSlider) {
        // The thumb is visible only while the value is between 0.1 and 0.92, both ends included.
        if (uiSlider.value >= 0.1f && uiSlider.value <= 0.92f) {
            var thumb = uiSlider.transform.FindChild("ThumbMark/Thumb").GetComponent<UISprite>();
            thumb.enabled = true;
        } else {
            var thumb = uiSlider.transform.FindChild("ThumbMark/Thumb").GetComponent<UISprite>();
            thumb.enabled = false;
        }
    }

    public void EnableProgressThumb(GameObject uiSlider) {
        // Always hides the thumb sprite.
        var thumb = uiSlider.transform.FindChild("ThumbMark/Thumb").GetComponent<UISprite>();
        thumb.enabled = false;
    }

    void OnClickBtnCardCollect(GameObject go) {
        // Other players' collections, or an already loaded own collection, open at once. Otherwise
        // all opened cards are requested and the button stays disabled until OpenCardCollect.
        if (!IsActive || OpenedCardMgr.Instance.IsLoaded) {
            OpenCardCollect();
        } else {
            btnCardCollect.isEnabled = false;
            Loading.Begin(0.4f);
            Server.Send(NetProtocol.Server.getAllOpenedCards());
        }
    }

    public void OpenCardCollect() {
        btnCardCollect.isEnabled = true;
        var container = CardCollectContainer.Instance;
        container.Init(mPid, mCardColors);
        container.UpdateView();
    }

    public void OnClickShortcut(UIShortcutShowCard shortcut) {
        if (IsActive) {
            // A visible lock sprite marks a slot that has not been bought.
            if (NGUITools.GetActive(shortcut.SpriteLock)) {
                int slots = PlayerData.ShowCardNum;
                int[] costs = GameConfig.DefineValue.ShowCardSlotCost;
                if (slots >= costs.Length) {
                    return;
                }
                // The price is indexed by the current slot count, e.g. with 2 slots costs[2] is
                // the price of the third slot; once slots reaches the table length there is
                // nothing left to buy.
                int cost = costs[slots];
                // Returns when CheckIngot reports that the cost cannot be paid.
                if (!PlayerData.CheckIngot(cost, gameObject)) {
                    return;
                }
                ExpendBox.Create(string.Format(GameConfig.Prop.GetText(14010, slots + 1)), 1, cost, delegate() {
                    Server.Send(NetProtocol.Server.buyShowCard());
                });
            } else {
                int slot = shortcut.GetIndex();
                int cardId = shortcut.CardId;
                // A filled slot asks for confirmation before removal; an empty slot opens the card
                // selector for that slot.
                if (cardId > 0) {
                    ConfirmBox.Create(string.Format(GameConfig.Prop.GetText(14009, shortcut.Name)), 
                        delegate() {
                            OnRemoveShowCard(slot);
                        }
                    );
                } else {
                    var container = ShowCardSelectContainer.Instance;
                    container.UpdateView(slot);
                    container.onSelect = OnSelectShowCard;
                }
            }
        }
        else {
            // For another player, tapping a filled slot opens that card's detail view and an empty
            // slot does nothing.
            int cardId = shortcut.CardId;
            if (cardId == 0) {
                return;
            }
            var detailPanel = CardDisplay.Instance;
            detailPanel.InitData(cardId);
            detailPanel.SetPopupScale(true);
            detailPanel.EnableBackgroundClose(true);
        }
    }

    void OnSelectShowCard(int slot, int cardId) {
        List<int> showList = PlayerData.ShowCardList;
        // The local list is changed in place, replacing the slot or appending when the slot is
        // past the end, and the whole list is sent.
        if (slot < showList.Count) {
            showList[slot] = cardId;
        } else {
            showList.Add(cardId);
        }
        Server.Send(NetProtocol.Server.changeShowCard(showList.ToArray()));
    }

    void OnRemoveShowCard(int slot) {
        List<int> showList = PlayerData.ShowCardList;
        // A slot index equal to the count is the empty slot after the last card, so there is
        // nothing to remove.
        if (slot == showList.Count) {
            return;
        }
        showList.RemoveAt(slot);
        Server.Send(NetProtocol.Server.changeShowCard(showList.ToArray()));
    }

    public void OnClickBtnModifyName(GameObject go)
    {
        // Renaming needs 600 ingots; below that only a hint is shown.
        if (PlayerData.Ingot >= 600)
        {
            btnModifyName.isEnabled = true;
            ChangeNameBox.Create(GameConfig.Prop.GetText(14005,600),
                5, OnModifyNameCommit, PlayerData.Name);
        }
        else
        {
            HintContainer.Create(GameConfig.Prop.GetText(14003, 600));
        }
    }
    public void OnModifyNameCommit(string name) {
        // The name is trimmed first. An unchanged name or one caught by the word filter is
        // rejected with a hint. Otherwise the button stays disabled until OnModifyName.
        name = name.Trim();
        if (name == PlayerData.Name) {
            btnModifyName.isEnabled = true;
            HintContainer.Create(GameConfig.Prop.GetText(14002));
            return;
        }
        if (WordFilter.NeedFilter(name))
        {
            HintContainer.Create(GameConfig.Prop.GetText(14017));
            return;
        }
        btnModifyName.isEnabled = false;
        Server.Send(NetProtocol.Server.chgName(name));
        Loading.Begin(0.4f);
    }

    public void OnModifyName(int code, string name) {
        btnModifyName.isEnabled = true;
        Loading.End();
        // Code 0 means success, and only then are the local name and label updated.
        if (code == 0) {
            HintContainer.Create(GameConfig.Prop.GetText(14004, name));
            PlayerData.Name = name;
            labelName.text = PlayerData.Name;
        } else {
            HintContainer.Create(GameConfig.Prop.GetText(14001));
        }
    }

    public void OnClickBtnModifyPhoto(GameObject go)
    {
        // Returns early when the bootcamp manager reports a block for this id.
        if (BootcampMgr.Instance.CheckBlockById(10060, true))
        {
            return;
        }

        // The button is disabled here, and only EnableBtnModifyPhoto turns it back on.
        EnableBtnModifyPhoto(false);
        StartCoroutine("DelayModifyPhotoPanelScal");
    }
    
    private IEnumerator DelayModifyPhotoPanelScal()
    {
        SelectPortraitPanel _selectPortraitPanel = SelectPortraitPanel.Instance;
        _selectPortraitPanel.UpdateView();

        // The portrait panel is updated first, then after 0.1 s it is made fully opaque and its
        // scale animation plays.
        yield return new WaitForSeconds(0.10f);

        NGUIHelper.SetAlpha(_selectPortraitPanel.gameObject,1);
        ScaleAnim scaleAnim = _selectPortraitPanel.transform.FindChild("MainContainer").GetComponent<ScaleAnim>();
        scaleAnim.Play();
    }

    public void EnableBtnModifyPhoto(bool b)
    {
        btnModifyPhoto.isEnabled = b;
    }
    public void UpdatePortrait()
    {
        GameConfig.PortraitData portraitData = GameConfig.Prop.propPortrait.Get(PlayerData.Photo);
        // The hint names the new portrait, and the sprite takes the new photo path.
        HintContainer.Create(GameConfig.Prop.GetText(14016,portraitData.Name));
        spritePhoto.spriteName = PlayerData.PhotoPath;

        // The title bar's photo is refreshed too, when one exists in the scene.
        PlayerDataTitle _playerDataTitle = GameObject.FindObjectOfType<PlayerDataTitle>();
        if (_playerDataTitle != null)
        {
            _playerDataTitle.UpdatePhoto();
        }

    }

}
