/*
 * Shows a single popup with two buttons that open MakeEquipPanel for equipment or for tips with no
 * preset card. Create instantiates the prefab only when no instance is recorded. GetInstance
 * reports null while that instance is inactive in the hierarchy. Hide scales down and destroys the
 * popup and clears the static reference. Each button does nothing if BootcampMgr reports its step
 * id as blocked.
 */
using UnityEngine;

public class MakeEquipSelectTypeContainer : MonoBehaviour
{
    public AudioClip openSound;
    public AudioClip closeSound;

    private static MakeEquipSelectTypeContainer instance = null;
    public static MakeEquipSelectTypeContainer GetInstance
    {
        get
        {
            // An instance that exists but is inactive in the hierarchy is reported as null, even
            // though instance itself is still set.
            if (instance != null && !instance.gameObject.activeInHierarchy)
            {
                return null;
            }
            return instance;
        }
    }

    public static void Create()
    {
        if (instance == null)
        {
            UIRoot root = NGUIHelper.GetTopRoot();
            GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/CardSet/Make_Equip_Select_Type");
            GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
            // AddMissingComponent returns the prefab's own component when it has one, or adds one.
            instance = NGUITools.AddMissingComponent<MakeEquipSelectTypeContainer>(obj);
        }
    }
    
    public void Hide()
    {
        Transform trans = transform.FindChild("MainContainer");
        PopupScale.ScaleDownAndDestory(trans.gameObject, gameObject);
        NGUITools.PlaySound(closeSound);
        // Clearing the reference here lets a later Create build a new popup while this one is
        // still scaling away.
        instance = null;
    }

    void Start()
    {
        NGUITools.PlaySound(openSound);
    }

    UIButton btnEquip;
    UIButton btnSupport;
    void Awake()
    {
        btnEquip = transform.Find("MainContainer/BtnEquip").GetComponent<UIButton>();
        btnSupport = transform.Find("MainContainer/BtnSupport").GetComponent<UIButton>();

        UIEventListener.Get(btnEquip.gameObject).onClick = OnBtnEquipClick;
        UIEventListener.Get(btnSupport.gameObject).onClick = OnBtnSupportClick;
    }

    void OnBtnEquipClick(GameObject go)
    {
        if (BootcampMgr.Instance.CheckBlockById(10065, true))
        {
            return;
        }
        MakeEquipPanel.Instance.Init(CardSetMgr.FILTER_EQUIP, 0);
    }
    void OnBtnSupportClick(GameObject go)
    {
        if (BootcampMgr.Instance.CheckBlockById(10070, true))
        {
            return;
        }
        MakeEquipPanel.Instance.Init(CardSetMgr.FILTER_TIPS, 0);
    }
}
