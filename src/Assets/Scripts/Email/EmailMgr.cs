/*
 * Keeps the mailbox as a lazily created singleton keyed by mail serial. LoadAll rebuilds the
 * dictionary from server JSON, then shows one hint with the number of unread mails not announced
 * before. The list of announced serials survives reloads until Init clears it.
 */
using UnityEngine;
using System.Collections.Generic;

public class EmailMgr
{
    private static EmailMgr instance;

    private Dictionary<int, Email> data;

    private List<int> notified;

    private bool loaded;

    private EmailMgr()
    {
        Init();
    }

    public static EmailMgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new EmailMgr();
            }
            return instance;
        }
    }

    public Dictionary<int, Email> Data
    {
        get { return data; }
    }

    public bool IsLoaded
    {
        get { return loaded; }
    }

    public void Init()
    {
        notified = new List<int>();
        data = null;
        loaded = false;
    }

    /// <summary>
    /// 加载所有的邮件信息
    /// </summary>
    public void LoadAll(string jsonEmailList)
    {
        // A duplicate Sn in the JSON makes Dictionary.Add throw after data has already been
        // replaced.
        data = new Dictionary<int, Email>();
        var jsonArray = LitJson.JsonMapper.ToObject<Email[]>(jsonEmailList);
        foreach (var jsonMember in jsonArray)
        {
            data.Add(jsonMember.Sn, jsonMember);
        }
        loaded = true;
        Notify();
    }

    /// <summary>
    /// E.g. with 3 unread mails, of which 1 was announced by an earlier load, the hint reports 2.
    /// Nothing is shown when the count is 0.
    /// </summary>
    void Notify()
    {
        var count = 0;
        foreach (var item in data.Values)
        {
            if (!item.IsRead
                && !notified.Contains(item.Sn))
            {
                count++;
                notified.Add(item.Sn);
            }
        }
        if (count > 0)
        {
            HintContainer.Create(GameConfig.Prop.GetText(21301, count));
        }
    }

    /// <summary>
    /// 通过 Sn 获取邮件信息
    /// </summary>
    public Email GetItemBySn(int sn)
    {
        Email email = null;
        data.TryGetValue(sn, out email);
        return email;
    }

    /// <summary>
    /// Returns false when the serial is not present.
    /// </summary>
    public bool RemoveItemBySn(int sn)
    {
        return data.Remove(sn);
    }
}
