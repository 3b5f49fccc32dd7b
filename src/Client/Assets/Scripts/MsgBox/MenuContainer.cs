using UnityEngine;
using System.Collections.Generic;

// A small menu popped up beside a sprite (the battle portrait): one button per entry,
// the caller's delegate gets the id of the entry clicked; a click beside it closes it.
public class MenuContainer : MonoBehaviour
{
    public delegate void OnClickMenuFunc(int menuId);

    private UIGrid grid;
    private GameObject prefabItem;
    private OnClickMenuFunc onClickMenu;
    private Dictionary<GameObject, int> menuIds = new Dictionary<GameObject, int>();

    public static void Create(UISprite anchor, Dictionary<int, string> menu, OnClickMenuFunc onClick)
    {
        MenuContainer container = FindObjectOfType<MenuContainer>();
        if (container == null)
        {
            UIRoot root = NGUIHelper.GetTopRoot();
            GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Menu_Container");
            GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
            obj.transform.localScale = Vector3.one;
            container = NGUITools.AddMissingComponent<MenuContainer>(obj);
        }
        container.UpdateView(anchor, menu, onClick);
    }

    void Awake()
    {
        grid = transform.FindChild("MainContainer/Grid").GetComponent<UIGrid>();
        prefabItem = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Menu_Item");
        UIEventListener.Get(transform.FindChild("Background").gameObject).onClick = OnClickBackground;
    }

    void UpdateView(UISprite anchor, Dictionary<int, string> menu, OnClickMenuFunc onClick)
    {
        onClickMenu = onClick;
        if (anchor != null)
        {
            transform.FindChild("MainContainer").position = anchor.transform.position;
        }

        foreach (GameObject go in menuIds.Keys)
        {
            NGUITools.Destroy(go);
        }
        menuIds.Clear();

        foreach (KeyValuePair<int, string> pair in menu)
        {
            GameObject item = NGUITools.AddChild(grid.gameObject, prefabItem);
            item.name = "Menu_" + pair.Key;
            item.transform.FindChild("Label").GetComponent<UILabel>().text = pair.Value;
            UIEventListener.Get(item).onClick = OnClickItem;
            menuIds[item] = pair.Key;
        }
        grid.repositionNow = true;
    }

    void OnClickItem(GameObject go)
    {
        int menuId = menuIds[go];
        NGUITools.Destroy(gameObject);
        if (onClickMenu != null)
        {
            onClickMenu(menuId);
        }
    }

    void OnClickBackground(GameObject go)
    {
        NGUITools.Destroy(gameObject);
    }
}
