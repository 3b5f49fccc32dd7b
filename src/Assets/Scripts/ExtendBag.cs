/*
 * Represents a bag item by its template id and amount, with a count of newly received copies and
 * lookups into the item config.
 */
using UnityEngine;
//using PMB = Server.w_player_m_bag;
//using PB = Server.w_player_bag;

public class ExtendBag
{
    private int mNewCount;

    public ExtendBag()
    {
    }

    public ExtendBag(int id, int num)
    {
        Tid = id;
        Num = num;
    }

    public int Tid
    {
        get;
        set;
    }

    public int Num
    {
        get;
        set;
    }

    public int NewCount
    {
        get
        {
            return mNewCount;
        }

        set
        {
            mNewCount = value;
        }
    }

    public bool IsNew
    {
        get
        {
            return mNewCount > 0;
        }
        // Setting IsNew to false clears NewCount; setting it to true changes nothing.
        set
        {
            if(!value)
            {
                mNewCount = 0;
            }
        }
    }

    /// <summary>
    /// Looks up the config by Tid on every read, and Name reads through it.
    /// </summary>
    public GameConfig.ItemData Config
    {
        get
        {
            return GameConfig.Prop.propItem.Get(Tid);
        }
    }

    public string Name
    {
        get
        {
            var config = Config;
            return config.Name;
        }
    }
}
