/*
 * Shows a popup with the cards of one configured card set, its name, a computed score and an
 * optional title and tip text. The static Instance property returns a live popup or loads one from
 * a prefab under the top UI root. UpdateView then fills the labels, switches the table's existing
 * children on or off for the cards, and scales and centres the table to fit the grid area. Hide
 * only raises a flag, and the next Update plays the close sound and starts the scale-down destroy.
 * The table orders its children through OnSortingTransform.
 */
using UnityEngine;
using System;
using GalteNo;


public class DrillTacticsShowCardSet : MonoBehaviour
{
    public AudioClip openSound;
    public AudioClip closeSound;

    /// <summary>
    /// These sizes are in pixels. UpdateView multiplies them by the root's pixelSizeAdjustment for
    /// the scale ratios, where that factor cancels out, and uses them raw for the centring offset.
    /// </summary>
    public int gridWidth = 553;
    public int gridHeight = 555;
    public int cellWidth = 158;
    public int cellHeight = 198;
    public float maxScale = 1f;
    public int minColumn = 3; 

    /// <summary>
    /// Hide sets invalid and Instance clears it on reuse. Update sets destroyed once the close has
    /// started, so the close runs a single time.
    /// </summary>
    protected bool invalid = false;
    protected bool destroyed = false;

    private UILabel labelName;
    private UILabel labelScore;
    private UIShortcutTable mTable;
    private Transform transMain;
    private float tableBaseX;

    #region Instance

    public static DrillTacticsShowCardSet Instance
    {
        get
        {
            DrillTacticsShowCardSet instance = UnityEngine.Object.FindObjectOfType<DrillTacticsShowCardSet>();

            // A popup that is already scaling down counts as gone, so a fresh one is built instead
            // of reusing it.
            if (instance == null || instance.destroyed)
            {
                instance = Create();
            }
            else
            {
                // Clearing invalid cancels a Hide that Update has not yet acted on.
                instance.invalid = false;
            }
            return instance;
        }
    }

    private static DrillTacticsShowCardSet Create()
    {
        UIRoot uiRoot = NGUIHelper.GetTopRoot();

        GameObject go = Resources.Load<GameObject>("Prefabs/UI/Drill/Drill_Tactics_ShowCardSet");

        GameObject instance = NGUITools.AddChild(uiRoot.gameObject, go);

        return instance.GetComponent<DrillTacticsShowCardSet>();
    }

    #endregion

    #region MonoBehaviour function

    void Awake()
    {
        transMain = transform.Find("MainContainer");
        
        labelName = transMain.Find("Info/Name").GetComponent<UILabel>();
        labelScore = transMain.Find("Info/Score").GetComponent<UILabel>();

        mTable = transMain.Find("Table").GetComponent<UIShortcutTable>();
        tableBaseX = mTable.transform.localPosition.x;
        // The table calls this comparer to order its children whenever it sorts.
        mTable.onCustomSorting = OnSortingTransform;
    }

    void Start()
    {
        NGUITools.PlaySound(openSound);
    }

    void Update()
    {
        if (invalid && !destroyed)
        {
            PopupScale.ScaleDownAndDestory(transMain.gameObject, gameObject);
            NGUITools.PlaySound(closeSound);
            destroyed = true;
        }
    }

    #endregion

    public void UpdateView(int cardSetId)
    {
        GameConfig.CardSetData data = GameConfig.Prop.propCardSet.Get(cardSetId);
        CardSet set = new CardSet { Country = data.Country, Name = data.Name, Cards = data.Cards };

        labelName.text = set.Name;
        
        // Each card adds a weighted cost. Colour 8 weighs 3, and other colours weigh min(Color-1,
        // 4). For example, Color 8 and Cost 5 adds 15, Color 3 and Cost 4 adds 8, Color 7 and Cost
        // 2 adds 8, and Color 1 adds 0.
        Int32 result = 0;
        foreach(Int32 item in set.Cards)
        {
            GameConfig.CardData card = GameConfig.Prop.propCard.Get(item);
            if(card.Args.Color ==8)
            {
                result += 3 * card.Args.Cost;
            }
            else
            {
                result += Mathf.Min(card.Args.Color - 1, 4) * card.Args.Cost;
            }
        }

        labelScore.text = result.ToString();

        int cardsCount = set.Cards.Length;

        UIRoot root = GetComponentInParent<UIRoot>();

        float localGridWidth = gridWidth * root.pixelSizeAdjustment;
        float localGridHeight = gridHeight * root.pixelSizeAdjustment;

        float localCellWidth = cellWidth * root.pixelSizeAdjustment;
        float localCellHeight = cellHeight * root.pixelSizeAdjustment;

        // For 10 cards this gives ceil(3.16)=4 columns and ceil(10/4)=3 lines. For 5 cards it
        // gives 3 columns (the minColumn floor) and 2 lines. With 0 cards, lines is 0 and scaleY
        // becomes float infinity, so the minimum falls to scaleX or maxScale.
        int columns = Mathf.CeilToInt(Mathf.Sqrt(cardsCount));

        columns = Mathf.Max(minColumn, columns);
        int lines = Mathf.CeilToInt(cardsCount / (float)columns);

        // px
        float scaleX = localGridWidth / (localCellWidth * columns);
        float scaleY = localGridHeight / (localCellHeight * lines);

        // With the defaults and 10 cards, scaleX=553/(158*4)=0.875 and scaleY=555/(198*3)=0.934,
        // so the scale is 0.875. For 5 cards, scaleX is 1.167 and scaleY is 1.40, so maxScale caps
        // the scale at 1.
        float scale = Mathf.Min(new float[] { scaleX, scaleY, maxScale });

        int index = 0;
        // The table's existing children act as slots. The first cardsCount are shown and filled,
        // and the rest are hidden. Cards beyond the number of children get no slot.
        foreach (Transform child in mTable.GetChildList())
        {
            if (index < cardsCount)
            {
                child.gameObject.SetActive(true);

                CardSmall card = NGUITools.AddMissingComponent<CardSmall>(child.gameObject);
                card.UpdateView(set.Cards[index]);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
            index++;
        }


        // With 4 columns at 0.875, the width is 553 and the offset is 0. With 3 columns at scale
        // 1, the width is 474 and the table shifts right by 39.5.
        float effectiveWidth = cellWidth * columns * scale;
        float offset = (gridWidth - effectiveWidth) * 0.5f;
        Vector3 pos = mTable.transform.localPosition;
        // The offset is added to the x saved in Awake, so repeated UpdateView calls do not stack
        // shifts.
        pos.x = tableBaseX + offset;
        mTable.transform.localPosition = pos;

        mTable.transform.localScale = new Vector3(scale, scale, 1f);
        
        // Columns must be set before Reposition so the layout uses the new count.
        mTable.columns = columns;
        mTable.Reposition();

        if (string.IsNullOrEmpty(data.Title))
        {
            transMain.Find("TextArea").gameObject.SetActive(false);
        }
        else
        {
            transMain.Find("TextArea").gameObject.SetActive(true);
            transMain.Find("TextArea/Title").GetComponent<UILabel>().text = data.Title;
            transMain.Find("TextArea/TextTip").GetComponent<UILabel>().text = ColorComment(data.Content);
        }
    }

    /// <summary>
    /// Passes the text through StrUtility.ColorString twice: first with '$' and [CC66FF], then with
    /// '&lt;' and [3399FF].
    /// </summary>
    string ColorComment(string comment)
    {
        string text = GalaxyUtility.StrUtility.ColorString(comment, '$', "[CC66FF]");
        return GalaxyUtility.StrUtility.ColorString(text, '<', "[3399FF]");
    }

    /// <summary>
    /// 本来不需要排序
    /// 这个功能也被用到了仓库、装备界面，仓库出售功能要求，如果传入的卡牌和空位放到一起，要求把空位和卡牌分开，不是靠的这个排序
    /// 所以加了这个逻辑
    /// </summary>
    int OnSortingTransform(Transform trans0, Transform trans1)
    {
        CardSmall card0 = trans0.GetComponent<CardSmall>();
        CardSmall card1 = trans1.GetComponent<CardSmall>();

        return OnSortingSmallCard(card0, card1);
    }

    /// <summary>
    /// Each criterion adds a doubling weight (1, 2, 4, 8, 16, then 2 or 32) to priority when it
    /// favours a, or to priority2 when it favours b. Each weight exceeds the sum of all earlier
    /// ones, so the highest differing criterion sets the sign. The order from highest to lowest is
    /// filled versus empty, style, cost, colour, base id, material. Example: a has style 2 and cost
    /// 1, b has style 1 and cost 5. Then priority is 16 and priority2 is 8, so the result is 8.
    /// </summary>
    int OnSortingSmallCard(CardSmall a, CardSmall b)
    {
        int priority = 0;
        int priority2 = 0;
        int base10 = 1;
        int aEmpty = a.CardId;
        int bEmpty = b.CardId;
        // A CardId of 0 or less marks an empty slot. Card data is looked up only when both slots
        // hold cards.
        if (aEmpty > 0 && bEmpty > 0)
        {
            int id0 = GameConfig.CardData.GetCardBaseId(aEmpty);
            int material0 = GameConfig.CardData.GetCardMaterial(aEmpty);

            int id1 = GameConfig.CardData.GetCardBaseId(bEmpty);
            int material1 = GameConfig.CardData.GetCardMaterial(bEmpty);

            if (material0 > material1)
            {
                priority += base10;
            }
            else if (material0 < material1)
            {
                priority2 += base10;
            }

            base10 *= 2;

            if (id0 > id1)
            {
                priority += base10;
            }
            else if (id0 < id1)
            {
                priority2 += base10;
            }

            GameConfig.CardData cardData0 = GameConfig.Prop.propCard.Get(id0);
            GameConfig.CardData cardData1 = GameConfig.Prop.propCard.Get(id1);

            base10 *= 2;
            // Colour is inverted compared with the other criteria: a higher colour on a adds to
            // priority2 and pushes the result negative.
            if (cardData0.Args.Color > cardData1.Args.Color)
            {
                priority2 += base10;
            }
            else if (cardData0.Args.Color < cardData1.Args.Color)
            {
                priority += base10;
            }

            base10 *= 2;
            if (cardData0.Args.Cost > cardData1.Args.Cost)
            {
                priority += base10;
            }
            else if (cardData0.Args.Cost < cardData1.Args.Cost)
            {
                priority2 += base10;
            }

            base10 *= 2;
            if (cardData0.GetCardStyle() > cardData1.GetCardStyle())
            {
                priority += base10;
            }
            else if (cardData0.GetCardStyle() < cardData1.GetCardStyle())
            {
                priority2 += base10;
            }
        }

        // Here base10 is 2 when either slot is empty and 32 when both are filled. Either way it
        // outweighs everything before it, so a filled a against an empty b always gives a negative
        // result.
        base10 *= 2;
        if (aEmpty > 0)
        {
            priority2 += base10;
        }
        if (bEmpty > 0)
        {
            priority += base10;
        }

        return (priority - priority2);
    }

    public void Hide()
    {
        // Only raises the flag. Update performs the close on the next frame.
        invalid = true;
    }
}
