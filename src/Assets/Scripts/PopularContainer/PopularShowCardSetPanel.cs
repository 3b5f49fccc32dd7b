/*
 * Shows a card set in a popup: its name, a score summed from each card's config, and its cards in
 * a UIShortcutTable that is scaled to fit a fixed area and centered. Instance finds the panel in
 * the scene or creates it from a prefab under the top UI root. GetInstance only returns the cached
 * panel, and only while it is active. UpdateView fills the table's existing children in order and
 * sorts them with a weighted comparator; Hide scales the popup down, destroys it and clears the
 * cache.
 */
using UnityEngine;

public class PopularShowCardSetPanel : MonoBehaviour 
{
    private static PopularShowCardSetPanel instance = null;
    public static PopularShowCardSetPanel GetInstance
    {
        get
        {
            // Returns null for a cached but inactive panel, and never creates one.
            if (instance != null && !instance.gameObject.activeInHierarchy)
            {
                return null;
            }
            return instance;
        }
    }
	public static PopularShowCardSetPanel Instance 
	{
		get 
		{
            // Each access searches the scene again and overwrites the cache; the prefab is created
            // only when none is found.
            instance = GameObject.FindObjectOfType<PopularShowCardSetPanel>();
			if (null == instance) 
			{
                instance = Create();
			}
			return instance;
		}
	}

    private static PopularShowCardSetPanel Create()
    {
        UIRoot ui = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Popular/Popular_Show_CardSet_Panel");
        GameObject go = NGUITools.AddChild(ui.gameObject, prefab);
        return NGUITools.AddMissingComponent<PopularShowCardSetPanel>(go);
    }
	
    /// <summary>
    /// PopupScale handles the scale-down and destruction. Clearing instance makes GetInstance
    /// return null afterwards.
    /// </summary>
    public void Hide()
    {
        Transform main = transform.FindChild("MainContainer");
        PopupScale.ScaleDownAndDestory(main.gameObject, this.gameObject);
        NGUITools.PlaySound(closeSound);
        instance = null;
    }

    public AudioClip openSound;
    public AudioClip closeSound;
	void Start () 
    {
        NGUITools.PlaySound(openSound);
	}

    private UILabel labelName;
    private UILabel labelScore;
    private UIShortcutTable mTable;
    private float tableBaseX;
    private void Awake()
    {
        labelName = transform.Find("MainContainer/Info/Name").GetComponent<UILabel>();
        labelScore = transform.Find("MainContainer/Info/Score").GetComponent<UILabel>();
        mTable = transform.Find("MainContainer/Table").GetComponent<UIShortcutTable>();
        // Stored so that UpdateView offsets the table from this base each call instead of adding
        // to the previous offset.
        tableBaseX = mTable.transform.localPosition.x;
    }

    /// <summary>
    /// Layout sizes for UpdateView: cells of cellWidth x cellHeight are fitted into gridWidth x
    /// gridHeight, never scaled above maxScale and laid out in at least minColumn columns.
    /// </summary>
    public int gridWidth = 553;
    public int gridHeight = 693;
    public int cellWidth = 158;
    public int cellHeight = 198;
    public float maxScale = 1f;
    public int minColumn = 3;
    public void UpdateView(CardSet cardSet)
    {
        labelName.text = cardSet.Name;
        int score = 0;
        foreach (int cardId in cardSet.Cards)
        {
            GameConfig.CardData data = GameConfig.Prop.propCard.Get(cardId);
            // Color 8 adds 3 x Cost; other colors add (Color - 1), capped at 4, times Cost.
            // Example: Color 2 with Cost 4 adds 4, Color 7 with Cost 2 adds 8, and Color 8 with
            // Cost 2 adds 6.
            if (data.Args.Color == 8)
            {
                score += 3 * data.Args.Cost;
            }
            else
            {
                score += (Mathf.Min(data.Args.Color - 1, 4)) * data.Args.Cost;
            }
        }
        labelScore.text = score.ToString();
        int totalCount = cardSet.Cards.Length;

        // 可视区域不变
        UIRoot root = GetComponentInParent<UIRoot>();
        float adjust = root.pixelSizeAdjustment;
        float gridW = gridWidth * adjust;
        float gridH = gridHeight * adjust;
        float cellW = cellWidth * adjust;
        float cellH = cellHeight * adjust;

        // 设置列数，使卡片呈正方形
        int column = Mathf.CeilToInt(Mathf.Sqrt(totalCount));
        // Columns are ceil(sqrt(count)), but at least minColumn. 30 cards give 6 columns and 5
        // rows; 4 cards give 3 columns and 2 rows.
        column = Mathf.Max(minColumn, column);
        int row = Mathf.CeilToInt((float)totalCount / (float)column);

        float scaleW = gridW / (cellW * column);
        float scaleH = gridH / (cellH * row);
        // The tighter fit wins, capped by maxScale. With 9 cards in 3x3, 553/474 and 693/594 are
        // both about 1.17, so the cap gives 1. With 30 cards in 6x5, 553/948 ≈ 0.58 beats 693/990
        // = 0.7.
        float scale = Mathf.Min(scaleW, scaleH, maxScale);

        int index = 0;
        foreach (Transform trans in mTable.GetChildList())
        {
            // Cards are written in cardSet order, before the table re-sorts them. Children past
            // the card count are deactivated.
            if (index < totalCount)
            {
                CardSmall card = NGUITools.AddMissingComponent<CardSmall>(trans.gameObject);
                card.UpdateView(cardSet.Cards[index]);
            }
            else
            {
                trans.gameObject.SetActive(false);
            }
            index++;
        }
        // 内容居中，移动表格位置
        float gridContentWidth = cellWidth * column * scale;
        // Centers horizontally: 9 cards at scale 1 span 474, so the table moves (553 - 474) / 2 =
        // 39.5 right of tableBaseX.
        float deltaX = (gridWidth - gridContentWidth) * 0.5f;
        Vector3 po = mTable.transform.localPosition;
        po.x = tableBaseX + deltaX;
        mTable.transform.localPosition = po;
        mTable.transform.localScale = new Vector3(scale, scale, 1);

        mTable.columns = column;

        // The custom sort is assigned before Reposition so the layout uses it.
        mTable.onCustomSort = OnSortingTransform;
        mTable.Reposition();
    }

    private int OnSortingTransform(Transform trans0, Transform trans1)
    {
        CardSmall smallCard0 = trans0.GetComponent<CardSmall>();
        CardSmall smallCard1 = trans1.GetComponent<CardSmall>();
        return OnSortingSmallCard(smallCard0, smallCard1);
    }

    /// <summary>
    /// Each criterion adds a power-of-two weight to the side it favors: material 1, baseId 2, color
    /// 4, cost 8, style 16, unlocked 32. Every weight exceeds the sum of the weights below it, so
    /// the result's sign comes from the highest criterion that differs. A larger material, baseId,
    /// cost or style scores for a, while a larger color scores for b.
    /// </summary>
    private int OnSortingSmallCard(CardSmall a, CardSmall b)
    {
        // 未解锁的卡的id为0
        int scorePrefer0 = 0;
        int scorePrefer1 = 0;
        int powValue = 1;
        int id0 = a.CardId;
        int id1 = b.CardId;
        // 如果id都是0，则保持稳定的相等关系
        if (id0 > 0 && id1 > 0)
        {
            int baseId0 = GameConfig.CardData.GetCardBaseId(id0);
            int material0 = GameConfig.CardData.GetCardMaterial(id0);
            int baseId1 = GameConfig.CardData.GetCardBaseId(id1);
            int material1 = GameConfig.CardData.GetCardMaterial(id1);

            // 质地大优先
            if (material0 > material1)
            {
                scorePrefer0 += powValue;
            }
            else if (material0 < material1)
            {
                scorePrefer1 += powValue;
            }
            powValue *= 2;

            // 编号大优先
            if (baseId0 > baseId1)
            {
                scorePrefer0 += powValue;
            }
            else if (baseId0 < baseId1)
            {
                scorePrefer1 += powValue;
            }

            // Color, cost and style come from the base id's config, not from the full card id.
            GameConfig.CardData cardconfig0 = GameConfig.Prop.propCard.Get(baseId0);
            GameConfig.CardData cardconfig1 = GameConfig.Prop.propCard.Get(baseId1);

            powValue *= 2;
            if (cardconfig0.Args.Color > cardconfig1.Args.Color)
            {
                scorePrefer1 += powValue;
            }
            else if (cardconfig0.Args.Color < cardconfig1.Args.Color)
            {
                scorePrefer0 += powValue;
            }

            powValue *= 2;
            if (cardconfig0.Args.Cost > cardconfig1.Args.Cost)
            {
                scorePrefer0 += powValue;
            }
            else if (cardconfig0.Args.Cost < cardconfig1.Args.Cost)
            {
                scorePrefer1 += powValue;
            }

            powValue *= 2;
            if (cardconfig0.GetCardStyle() > cardconfig1.GetCardStyle())
            {
                scorePrefer0 += powValue;
            }
            else if (cardconfig0.GetCardStyle() < cardconfig1.GetCardStyle())
            {
                scorePrefer1 += powValue;
            }
        }
        // 已解锁卡优先
        powValue *= 2;
        // When either id is 0 the criteria above are skipped, and this weight is 2 instead of 32.
        // An unlocked card adds to the other side's score: a unlocked and b locked returns -2,
        // both unlocked cancel out, and both locked return 0.
        if (id0 > 0)
        {
            scorePrefer1 += powValue;
        }
        if (id1 > 0)
        {
            scorePrefer0 += powValue;
        }
        return scorePrefer0 - scorePrefer1; // 小于等于0表示a在b前面，这个列表总是要求排在前面的值大，即可确定
    }

	
}
