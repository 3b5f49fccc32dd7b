/*
 * Displays a shared card set in a popup with its name, cost, a score computed from its cards and
 * the player's maximum cost. The cards are laid out in a table that is scaled and centred to fit a
 * fixed grid, and OnSortingTransform orders the table's cells. Opening and closing use the same
 * lookup-or-create accessor and the same deferred Hide-then-Update close as the picker popup. When
 * the static bootcamp flag is set, destroying the popup runs all queued bootcamp steps.
 */
using UnityEngine;

public class CardSetShareContainer : MonoBehaviour
{
    public int gridWidth = 553;
	public int gridHeight = 555;
	public int cellWidth = 158;
	public int cellHeight = 198;
    public float maxScale = 1f;
    public int minColumn = 3;

    public AudioClip openSound;

    public AudioClip closeSound;

    protected bool invalid = false;
    protected bool destroyed = false;

    private UILabel labelName;
    private UILabel labelCost;
    private UILabel labelScore;
    private UILabel labelMaxCost;
    private UIShortcutTable mTable;
    private Transform transMain;
    private float tableBaseX;

    /// <summary>
    /// Static, so every instance shares it. OnDestroy clears it after running the bootcamp steps.
    /// </summary>
    public static bool bootcamp = false;

    public static CardSetShareContainer Instance
    {
        get
        {
			CardSetShareContainer instance = FindObjectOfType<CardSetShareContainer>();
            if (instance == null || instance.destroyed)
            {
				instance = Create();
            }
            else
            {
				instance.invalid = false;
            }
            return instance;
        }
    }

    private static CardSetShareContainer Create()
    {
		UIRoot root = NGUIHelper.GetTopRoot();
		GameObject source = Resources.Load<GameObject>("Prefabs/UI/CardSet/Card_Set_Share_Container");
        GameObject go = NGUITools.AddChild(root.gameObject, source);
		// Uses GetComponent, not AddMissingComponent, so the prefab must already carry this
		// component.
		return go.GetComponent<CardSetShareContainer>();
    }

	// Use this for initialization
	void Awake () {
        transMain = transform.Find("MainContainer");
        labelName = transMain.Find("Info/Name").GetComponent<UILabel>();
        labelCost = transMain.Find("Info/Cost").GetComponent<UILabel>();
        labelScore = transMain.Find("Info/Score").GetComponent<UILabel>();
        labelMaxCost = transMain.Find("Info/MaxCost").GetComponent<UILabel>();
		mTable = transMain.Find ("Table").GetComponent<UIShortcutTable>();
		// Stored so each UpdateView centres the table from the same base x instead of stacking
		// offsets.
		tableBaseX = mTable.transform.localPosition.x;
		mTable.onCustomSorting = OnSortingTransform;
	}

    void Start()
    {
        NGUITools.PlaySound(openSound);
    }

	// Update is called once per frame
	void Update () {
		if (invalid && !destroyed)
		{
			PopupScale.ScaleDownAndDestory(transMain.gameObject, gameObject);
			NGUITools.PlaySound(closeSound);
			destroyed = true;
        }
	}

    public void UpdateView(CardSet cardSet)
    {
        labelName.text = cardSet.Name;
        labelCost.text = cardSet.Cost.ToString();
        // Each card adds its cost times a colour factor: orange counts 3, and other colours count
        // color minus 1, capped at 4. For example, colour 3 with cost 5 adds 10, and colour 7 with
        // cost 2 adds 8.
        int totalScore = 0;
		foreach (int cardId in cardSet.Cards)
        {
            GameConfig.CardData data = GameConfig.Prop.propCard.Get(cardId);
            if (data.Args.Color == GameConfig.DefineValue.CardColorOrange)
            {
                totalScore += 3 * data.Args.Cost;
            }
            else
            {
                totalScore += Mathf.Min(data.Args.Color - 1, 4) * data.Args.Cost;
            }
        }
        labelScore.text = totalScore.ToString();
        labelMaxCost.text = PlayerData.CardSetMaxCardCost.ToString();
		int totalCount = cardSet.Cards.Length;

        // pixelSizeAdjustment multiplies both sides of each ratio below, so it cancels out of the
        // scales.
        UIRoot root = this.GetComponentInParent<UIRoot>();
        float screenWidth = gridWidth * root.pixelSizeAdjustment;
        float screenHeight = gridHeight * root.pixelSizeAdjustment;
        float cellScreenWidth = cellWidth * root.pixelSizeAdjustment;
        float cellScreenHeight = cellHeight * root.pixelSizeAdjustment;

        // The column count is ceil(sqrt(n)), but at least minColumn. With 30 cards that gives 6
        // columns and 5 rows, a column scale of 553/948 ≈ 0.583 and a row scale of 555/990 ≈
        // 0.561, so the scale is ≈ 0.561. With no cards there are 0 rows, the row scale becomes
        // float infinity, and the column scale or maxScale decides.
        int trueColumn = Mathf.CeilToInt(Mathf.Sqrt(totalCount));
        trueColumn = Mathf.Max(minColumn, trueColumn);
        int trueRow = Mathf.CeilToInt((float)totalCount / trueColumn);

        float columnScale = screenWidth / (cellScreenWidth * trueColumn);
        float rowScale = screenHeight / (cellScreenHeight * trueRow);
        float scale = Mathf.Min(new[] { columnScale, rowScale, maxScale });

        int i = 0;
        // Only existing table children are used: the first n get a CardSmall showing their card,
        // and the rest are hidden.
        foreach (Transform trans in mTable.GetChildList())
        {
			if (i < totalCount)
			{
				trans.gameObject.SetActive(true);
				CardSmall smallCard = NGUITools.AddMissingComponent<CardSmall>(trans.gameObject);
                smallCard.UpdateView(cardSet.Cards[i]);
			}
			else
			{
				trans.gameObject.SetActive(false);
			}
            ++i;
        }

		// Centres the scaled table horizontally. For 30 cards the table is 158 × 6 × 0.561 ≈ 531
		// wide, giving an offset of about 11.
		float matchScreenWidth = cellWidth * trueColumn * scale;
		float offsetX = (gridWidth - matchScreenWidth) * 0.5f;
        Vector3 pos = mTable.transform.localPosition;
        pos.x = tableBaseX + offsetX;
        mTable.transform.localPosition = pos;
        mTable.transform.localScale = new Vector3(scale, scale, 1);
        mTable.columns = trueColumn;
        mTable.Reposition();
    }

	private int OnSortingTransform(Transform trans0, Transform trans1)
	{
		CardSmall card0 = trans0.GetComponent<CardSmall>();
		CardSmall card1 = trans1.GetComponent<CardSmall>();
		return OnSortingSmallCard(card0, card1);
	}

	/// <summary>
	/// Each rule adds its weight to one side, and the result is aScore minus bScore. The weights 1,
	/// 2, 4, 8, 16 and 32 each exceed the sum of all smaller ones, so a later rule always outranks
	/// the earlier ones. Sorted ascending by this result, cards go by card type, then cost, then
	/// higher colour first, then clan and base id, then material, with empty slots (id 0 or less)
	/// last.
	/// </summary>
	private int OnSortingSmallCard(CardSmall a, CardSmall b)
    {
		int aScore = 0, bScore = 0;
		int weight = 1;
		int aCardId = a.CardId, bCardId = b.CardId;
		if (aCardId > 0 && bCardId > 0)
		{
			int aBaseId = GameConfig.CardData.GetCardBaseId(aCardId);
			int aMaterial = GameConfig.CardData.GetCardMaterial(aCardId);
			int bBaseId = GameConfig.CardData.GetCardBaseId(bCardId);
			int bMaterial = GameConfig.CardData.GetCardMaterial(bCardId);
			GameConfig.CardData cardA = GameConfig.Prop.propCard.Get(aBaseId);
			GameConfig.CardData cardB = GameConfig.Prop.propCard.Get(bBaseId);

			// 材料排序
			if (aMaterial > bMaterial)
			{
				aScore += weight;
			}
			else if (aMaterial < bMaterial)
			{
				bScore += weight;
			}

			// 种族排序
			weight *= 2;
			int clanA = cardA.Args.Cid;
			int clanB = cardB.Args.Cid;
			if (clanA > clanB)
			{
				aScore += weight;
			}
			else if (clanA < clanB)
			{
				bScore += weight;
			}
			else if (aBaseId > bBaseId)
			{
				aScore += weight;
			}
			else if (aBaseId < bBaseId)
			{
				bScore += weight;
			}

			// 卡牌星级排序
			weight *= 2;
			// Unlike the other rules, the higher colour scores for the other card, so higher
			// colours sort first.
			if(cardA.Args.Color > cardB.Args.Color)
			{
				bScore += weight;
			}
			else if (cardA.Args.Color < cardB.Args.Color)
			{
				aScore += weight;
			}

			// 卡牌费用排序
			weight *= 2;
			if (cardA.Args.Cost > cardB.Args.Cost)
			{
				aScore += weight;
			}
			else if (cardA.Args.Cost < cardB.Args.Cost)
			{
				bScore += weight;
			}

			// 卡牌类型排序
			weight *= 2;
			if (cardA.GetCardStyle() > cardB.GetCardStyle())
			{
				aScore += weight;
			}
			else if (cardA.GetCardStyle() < cardB.GetCardStyle())
			{
				bScore += weight;
			}
		}

		// 空牌排在最后
		weight *= 2;
		// When both cards are real, the two weights cancel. When only one slot is empty, that slot
		// gets the larger score.
		if (aCardId > 0)
		{
			bScore += weight;				
		}
		if (bCardId > 0)
		{
			aScore += weight;
		}

		return aScore - bScore;
	}

    public void Hide()
    {
        invalid = true;
    }

    void OnDestroy()
    {
        if (bootcamp)
        {
            BootcampStepMgr.Instance.ExecuteAll();
            bootcamp = false;
        }
    }
}
