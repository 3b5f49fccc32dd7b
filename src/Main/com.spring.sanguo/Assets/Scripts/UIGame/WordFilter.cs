using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Sensitive-word list from the Resources text asset named by fileSense, one word per CSV row.
/// Words are kept as dictionary keys, used as a set.
/// </summary>
public static class WordFilter
{
	public static string fileSense = "Sense";

    private static bool loaded = false;  //csv表格加载状态

    private static Dictionary<string, bool> mDictionary = new Dictionary<string, bool>(); //表格容器

    /// <summary>
    /// Load the word list file.
    /// </summary>
    static byte[] LoadLanguageFunction()
    {
        byte[] bytes = null;
        
        TextAsset pReader = Resources.Load<TextAsset>(fileSense);
        if (pReader != null)
        {
            bytes = pReader.bytes;
        }

        return bytes;
    }

    /// <summary>
    /// Load the dictionary file.
    /// </summary>

    static bool LoadDictionary()
    {
        // If the dictionary is already present, no need to load it again
        if (loaded) return true;

        // If the asset is missing, loaded stays false and the dictionary stays empty, so every
        // call retries the load.
        byte[] data = LoadLanguageFunction();

        if (LoadCSV(data))
            return  true;
        return false;
    }

    /// <summary>
    /// 释放缓存
    /// </summary>
	static void ReleaseDictionary()
	{
        mDictionary.Clear();
	}

	//加载表格列命令
    static bool LoadCSV(byte[] bytes)
    {
        if (bytes == null) return false;

        ByteReader reader = new ByteReader(bytes);

        // Clear the dictionary first
        mDictionary.Clear();//清空字典内容

        // Continue reading until there is nothing more to read
        BetterList<string> temp = reader.ReadCSV();
        while (temp != null)
        {
           AddCSV(temp);
           temp = reader.ReadCSV(); 
        }
        loaded = true;
        return true;
    }

    static void AddCSV(BetterList<string> values)
    {
        // Rows with more or fewer than one column are ignored. Duplicate words are stored once.
        if (values.size != 1) return;

        string key = values[0];

        // Try to avoid adding invalid entries
        try
        {
            if (!mDictionary.ContainsKey(key))
            {
                mDictionary.Add(key, true);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Unable to add '" + values[0] + "' to the Localization dictionary.\n" + ex.Message);
        }
    }

    /// <summary>
    /// 是否包含敏感字汇
    /// </summary>
    /// <returns><c>true</c>, if filter was needed, <c>false</c> otherwise.</returns>
    /// <param name="words">Words.</param>

    public static bool NeedFilter(string words)
    {
        int w_len = words.Length;
        int end;
        string subStr = null;
        bool pResult = false;

        LoadDictionary();

        // Tries every substring: end is the length and pj the start, so pj+end never passes w_len.
        // For "abc" it tries a, b, c, ab, bc, abc.
        for(int pi = 0; pi < w_len; pi++)
        {
            end = pi + 1;
            for( int pj = 0; pj < w_len - pi; pj++)
            {
                subStr = words.Substring(pj, end);
                if (mDictionary.ContainsKey(subStr))
                {
                    pResult = true;
                    // Leaves only the inner loop, and the result stays true. Empty input returns
                    // false; null input throws.
                    break;
                }
            }
        }

        return pResult;
    }
}
