/*
 * Runs the create-deck step for an empty card set. InitData fills in a default name and slides a
 * country picker in from the right. Commit validates the name and country, creates the set through
 * CardSetMgr and slides the picker out, and OnCreateCardSet destroys the picker when that slide
 * ends. The selected toggle's grid index becomes a country value through toggleIndex. mSn is set
 * only when InitData passes its checks, and Commit needs the picker to exist.
 */
using UnityEngine;

public class CardSetCreatePanel : MonoBehaviour 
{
    private UIInput mInput;
    private UIGrid mGridCountry;
    private Vector3 mShowCountryPos = Vector3.zero;
    private string mInputNormalName;
    private int mSn;
	public int Sn { get { return mSn; } }

    private void Awake()
    {
        mInput = transform.FindChild("InputName").GetComponent<UIInput>();
        mInputNormalName = mInput.value;
    }
	
    private int GetCountry()
    {
        // Returns 0 when no toggle in the group is on. Otherwise the grid position maps to a
        // country, so the first toggle gives 2 and the second gives 1.
        UIToggle active = UIToggle.GetActiveToggle((int)GroupId.CardSetCreateCountry);
        if (active == null || active.value == false)
        {
            return 0;
        }
        int index = mGridCountry.GetIndex(active.transform);
        return toggleIndex[index];
    }



    private void OnEnable()
    {
        // Destroys a picker left over from an earlier showing, so the panel has none until
        // InitData builds it again.
        if (mGridCountry != null)
        {
            NGUITools.Destroy(mGridCountry.gameObject);
            mGridCountry = null;
        }
    }


    public void InitData(int sn)
    {
        // Does nothing for an unknown or non-empty set, and mSn keeps its previous value in those
        // cases.
        CardSet data = CardSetMgr.Instance.GetItemBySn(sn);
        if (data == null)  // 没有这套牌
        {
            GLog.Log("data is null");
            return;
        }
        if (!data.IsEmpty())     // 这套卡牌不为空
        {
            GLog.Log("data is not empty");
            return;
        }

        mInput.value = GameConfig.Prop.GetText(10230);			   // 为卡牌起名  
        mInputNormalName = mInput.value; 						   // 之前没有改卡牌名字则给一个系统默认的名字
      
        GameObject prefabCountry = Resources.Load<GameObject>("Prefabs/UI/CardSet/Card_Set_Create_Country");	//选择势力的panel
        GameObject objCountry = NGUITools.AddChild(gameObject, prefabCountry);
        mGridCountry = objCountry.GetComponent<UIGrid>();
        foreach (UIToggle toggle in mGridCountry.GetComponentsInChildren<UIToggle>()) {
            toggle.group = (int)GroupId.CardSetCreateCountry;
            // Letting the group have no selection means GetCountry can return 0 until the player
            // picks a country.
            toggle.optionCanBeNone = true;
        }
        // The picker starts one full grid width to the right of its prefab position and springs
        // back to it. For example, 4 cells of width 100 start it 400 units to the right.
        mShowCountryPos = prefabCountry.transform.localPosition;
        float width = mGridCountry.cellWidth * mGridCountry.transform.childCount;
        Vector3 pos = mShowCountryPos;
        pos.x += width;
        mGridCountry.transform.localPosition = pos;
        SpringPosition sp = SpringPosition.Begin(mGridCountry.gameObject, mShowCountryPos, 8f);
        sp.onFinished = OnEnterCountryGrid;

        mSn = sn;
    }

	
    private void OnEnterCountryGrid()
    {
        BootcampStepMgr.Instance.ExecuteAll();
    }

    /// <summary>
    /// Indexed by toggle position in the grid, so a position past 3 has no entry.
    /// </summary>
    private static int[] toggleIndex = new int[] { 2, 1, 3, 4 };	// 国家正确对应UI显示

    public bool Commit()
    {
        if (!CanCommit())
        {
            return false;
        }
        int country = GetCountry();						//获取页面上的国家选择
        string inputName = mInput.value;
        // An unchanged default name is replaced by a name built from the country's text, and that
        // generated name skips the length check. An edited name longer than 5 characters is
        // rejected with a hint.
        if (mInputNormalName.Equals(mInput.value))
        {
            if (country == 1) {
                inputName = GameConfig.Prop.GetText(10229, GameConfig.Prop.GetText(10014));	 // 根据国家取名字
            } 
            else if (country == 2) {
                inputName = GameConfig.Prop.GetText(10229, GameConfig.Prop.GetText(10013));	 //如果没有更改则系统自动起名 
            } 
            else if (country == 3) {
                inputName = GameConfig.Prop.GetText(10229, GameConfig.Prop.GetText(10015)); 
            } 
            else if (country == 4) {
                inputName = GameConfig.Prop.GetText(10229, GameConfig.Prop.GetText(10016));
            }					   
        }
        else if (inputName.Length > 5)											        // 名称长度超过五个字符时
        {
            HintContainer.Create(GameConfig.Prop.GetText(21023, 5));
            return false;
        }

        CardSet data = CardSetMgr.Instance.GetItemBySn(mSn);
        data.Create(inputName, country);

        CardSetPanel cardSetPanel = NGUITools.FindInParents<CardSetPanel>(transform);
        // The picker is reparented under CardSetPanel and slides left by the grid width plus 50.
        // OnCreateCardSet destroys it when the spring finishes.
        mGridCountry.transform.parent = cardSetPanel.transform;							// 国家选择panel复位
        NGUITools.MarkParentAsChanged(mGridCountry.gameObject);
        float width = mGridCountry.cellWidth * mGridCountry.transform.childCount + 50;
        Vector3 pos = mGridCountry.transform.localPosition;
        pos.x -= width;
        SpringPosition sp = SpringPosition.Begin(mGridCountry.gameObject, pos, 8f);
        sp.onFinished = OnCreateCardSet;

        HintContainer.Create(GameConfig.Prop.GetText(10219, inputName));  // "创建 ** 卡组成功"
        return true;
    }

    private void OnCreateCardSet()               						 // 新建了一个卡组之后SpringPosition 复原
    {
        NGUITools.Destroy(mGridCountry.gameObject);
        mGridCountry = null;
        BootcampStepMgr.Instance.ExecuteAll();
    }

    public bool CanCommit()													// 是否可以按下 "确认" 按钮
    {
        // Requires a non-empty input and a selected country. Name length is checked only in
        // Commit.
        string inputName = mInput.value;
        if (string.IsNullOrEmpty(inputName))				// 玩家输入的字符为空
        {
            return false;
        }

        int country = GetCountry();
        if (country == 0)
        {
            return false;
        }

        return true;
    }
}
