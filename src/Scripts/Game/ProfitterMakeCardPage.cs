/*
 * Holds one page of the owned-card grid. Init copies up to fifteen ids starting at page × 15 from
 * the sorted list and hands them to the shortcut container on the same object.
 */
using UnityEngine;
using System.Collections.Generic;

// 每一页
public class ProfitterMakeCardPage : MonoBehaviour
{
    public const int Count = 15;
    List<int> data = new List<int>();
    UIShortcutContainerMakeCard mShortcutContainer;

    public void Init(List<int> list, int page)
    {
        data.Clear();
        // Page 2 of a 40-card list takes indices 30 to 39, because end is min(40, 45).
        int begin = page * Count;
        for (int i = begin, end = Mathf.Min(list.Count, begin + Count); i < end; i++)
        {
            data.Add(list[i]);
        }
        UpdateView();
    }

    void Awake()
    {
        mShortcutContainer = GetComponent<UIShortcutContainerMakeCard>();
    }

    void UpdateView()
    {
        mShortcutContainer.UpdateView(data);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
