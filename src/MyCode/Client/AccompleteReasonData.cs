/*
 * Plain holder of five integer properties with an empty constructor; nothing here computes or
 * checks them.
 */
using UnityEngine;

public class AccompleteReasonData
{
    #region 大神有话说
    public AccompleteReasonData()
    {

    }
    public int pid { get; set; }
    public int level { get; set; }
    public int cost { get; set; }
    public int qls { get; set; }
    public int hps { get; set; }
    #endregion
}
