/*
 * Shows one make-card slot, picked by an index into PlayerData's make-card lists, and keeps it in
 * step with the player's collected pieces. Init stores the index and calls UpdateView, which looks
 * up the slot's make-card and card config. UpdateView then shows either a progress bar or the make
 * button. The two buttons check the piece count or coin count locally before sending a request
 * keyed by Country. Server replies are handled outside this class, so the slot only changes when
 * Init or UpdateView is called again.
 */
using UnityEngine;

public class GoodsMakeCardItem : GoodsBase
{
    GoodsItem goods;

    ProgressJewel progress;

    UIButton btnMake;

    UIButton btnChange;

    /// <summary>
    /// Slot index into PlayerData.MakeCardList and PlayerData.MakeCardChipList; the two lists are
    /// read at the same position.
    /// </summary>
    int mIndex;

    public ProgressJewel Progress
    {
        get
        {
            return progress;
        }
    }

    public UIButton BtnMake
    {
        get
        {
            return btnMake;
        }
    }

    public UIButton BtnChange
    {
        get
        {
            return btnChange;
        }
    }

    /// <summary>
    /// Slot index plus one, sent as the slot key in server requests; index 0 sends 1.
    /// </summary>
    public int Country
    {
        get
        {
            return mIndex + 1;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        goods = transform.Find("Grid/Goods_Item").GetComponent<GoodsItem>();
        // Adds a drag-forwarding component to each collider under the card, so a drag that starts
        // on the card still scrolls the surrounding list.
        foreach (BoxCollider2D col in goods.GetComponentsInChildren<BoxCollider2D>())
        {
            NGUITools.AddMissingComponent<UIDragScrollViewX>(col.gameObject);
        }
        progress = transform.Find("Progress").GetComponent<ProgressJewel>();
        // Tweening is turned off so SetPoint shows the piece count at once instead of animating.
        progress.SetTween(ProgressRoll.TweenDirection.None);
        btnMake = transform.Find("ButtonMake").GetComponent<UIButton>();
        btnChange = transform.Find("ButtonChange").GetComponent<UIButton>();
        UIEventListener.Get(btnMake.gameObject).onClick = OnClickButtonMakeCard;
        UIEventListener.Get(btnChange.gameObject).onClick = OnClickButtonChange;
    }

    public void Init(int index)
    {
        mIndex = index;
        int makeId = PlayerData.MakeCardList[mIndex];
        UpdateView(makeId);
    }


    public override void UpdateView(int makeId)
    {
        GameConfig.MakeCardData the_makecard_data = GameConfig.Prop.propMakeCard.Get(makeId);
        int needsPiece = the_makecard_data.NeedsPiece;

        GameConfig.CardData config_card = GameConfig.Prop.propCard.Get(the_makecard_data.CardID);
        labelTitle.text = config_card.Name;
        goods.UpdateCardInfo(the_makecard_data.CardID, 1);

        // The piece icon changes only while the progress bar is already active. A country value
        // outside 1 to 4 leaves the previous sprite in place.
        if (NGUITools.GetActive(progress))
        {
            UISprite pieceIcon = progress.transform.FindChild("Background/Icon").GetComponent<UISprite>();
            if (config_card.Args.Country == 1)
            {
                pieceIcon.spriteName = "icom_piece_wei";
            }
            if (config_card.Args.Country == 3)
            {
                pieceIcon.spriteName = "icom_piece_wu";
            }
            if (config_card.Args.Country == 2)
            {
                pieceIcon.spriteName = "icom_piece_shu";
            }
            if (config_card.Args.Country == 4)
            {
                pieceIcon.spriteName = "icom_piece_qun";
            }
        }

        int chip_num = PlayerData.MakeCardChipList[mIndex];
        // While pieces are short, the progress bar replaces the make button. With enough pieces,
        // only the button shows.
        if (chip_num < needsPiece)
        {
            progress.gameObject.SetActive(true);
            // The doubled braces survive formatting, so needsPiece 10 gives "{0}/10", and the
            // counter then fills in the current count, for example "7/10".
            progress.GetComponentInChildren<UILabelCounter>().strFormat = string.Format("{{0}}/{0}", needsPiece);
            progress.SetPoint(chip_num, needsPiece);
            progress.GetComponentInChildren<UILabelCounter>().UpdateView(progress.transform.GetComponent<UISlider>());
            btnMake.gameObject.SetActive(false);
        }
        else
        {
            progress.gameObject.SetActive(false);
            btnMake.gameObject.SetActive(true);
        }
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public override void OnClickGoods(GameObject go)
    {
        // Acts only when this item sits under a make-card list; elsewhere a click on the goods
        // does nothing.
        if (gameObject.GetComponentInParent<ProfitterMakeCardList>() == null)
        {
            return;
        }
        ProfitterMakeCardContainer card_desc = ProfitterMakeCardContainer.Instance;
        card_desc.Init(mIndex);
    }

    void OnClickButtonMakeCard(GameObject go)
    {
        int makeId = PlayerData.MakeCardList[mIndex];
        GameConfig.MakeCardData the_makecard_data = GameConfig.Prop.propMakeCard.Get(makeId);
        int chip_num = PlayerData.MakeCardChipList[mIndex];
        int needsPiece = the_makecard_data.NeedsPiece;
        // Repeats the piece check even though UpdateView hides the button, so a stale view cannot
        // send a request that would fail.
        if (chip_num < needsPiece)
        {
            HintContainer.Create ("piece not enough");
            return;
        }
        // Shows the loading overlay before sending; the server reply is expected to end it.
        Loading.Begin(0.4f, null);
        Server.Send(NetProtocol.Server.makeCard(Country));
    }

    void OnClickButtonChange(GameObject go)
    {
        ExpendBox.Create(GameConfig.Prop.GetText(13407), BoxType.DIAMOND, GameConfig.DefineValue.MakeCardChangeCost, delegate ()
        {
            // Runs only after the player confirms the cost box; with too few coins it shows a hint
            // and sends nothing.
            if (PlayerData.Coin < GameConfig.DefineValue.MakeCardChangeCost) {
				HintContainer.Create(GameConfig.Prop.GetText (10008));
				return;
			}
            Loading.Begin(0.4f, null);
            Server.Send(NetProtocol.Server.makeCardChange(Country));
        });
    }

    protected override void ShowDetailGoods()
    {
        // mObjPressed comes from the base class; without a pressed object there is nothing to show
        // details for.
        if (mObjPressed == null)
        {
            return;
        }
        CardSmall cardsmall = this.goods.CardSmall;
        CardDisplay card_desc = CardDisplay.Instance;
        card_desc.EnableBackgroundClose(true);
        card_desc.InitData(cardsmall.CardId);

        PopupScale ps = card_desc.transform.Find("MainContainer").GetComponent<PopupScale>();
        // Enables the popup's scale animation on the shared card display after its data is set.
        ps.enabled = true;
    }
}
