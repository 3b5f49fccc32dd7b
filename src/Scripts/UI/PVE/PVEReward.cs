/*
 * Shows a stage's reward row. UpdateView turns each of the five reward entries on or off by its
 * amount, writes the amount into that entry's label, then asks the UIGrid to lay its children out
 * again. Awake must run first, because it caches the grid and the five child objects that
 * UpdateView uses.
 */
using UnityEngine;
using GameConfig;

public class PVEReward:MonoBehaviour
{
    private UIGrid rewardGrid;
    private GameObject coin;
    private GameObject exp;
    private GameObject skillPoint;
    private GameObject fragment;
    private GameObject ingot;
    private void Awake()
    {
        rewardGrid = GetComponent<UIGrid>();
        coin = transform.Find("Coin").gameObject;
        exp = transform.Find("Exp").gameObject;
        skillPoint = transform.Find("SkillPoint").gameObject;
        fragment = transform.Find("Fragment").gameObject;
        ingot = transform.Find("Ingot").gameObject;
    }

    /// <summary>
    /// An entry shows only when its amount is above zero, so a zero or negative amount hides it.
    /// For example, Coin 120 with Exp 0 shows only the coin entry, labelled "120".
    /// </summary>
    public void UpdateView(StageDataReward rewardData)
    {
        if(rewardData.Coin>0)
        {
            coin.SetActive(true);
            coin.GetComponentInChildren<UILabel>().text = rewardData.Coin.ToString();
        }
        else
        {
            coin.SetActive(false);
        }
        if(rewardData.Exp>0)
        {
            exp.SetActive(true);
            exp.GetComponentInChildren<UILabel>().text = rewardData.Exp.ToString();
        }
        else
        {
            exp.SetActive(false);
        }
        if(rewardData.SkillPoint>0)
        {
            skillPoint.SetActive(true);
            skillPoint.GetComponentInChildren<UILabel>().text = rewardData.SkillPoint.ToString();
        }
        else
        {
            skillPoint.SetActive(false);
        }
        if(rewardData.Fragment>0)
        {
            fragment.SetActive(true);
            fragment.GetComponentInChildren<UILabel>().text = rewardData.Fragment.ToString();
        }
        else
        {
            fragment.SetActive(false);
        }
        if(rewardData.Ingot>0)
        {
            ingot.SetActive(true);
            ingot.GetComponentInChildren<UILabel>().text = rewardData.Ingot.ToString();
        }
        else
        {
            ingot.SetActive(false);
        }

        // Flags the grid to rearrange its children after the entries have been switched on or off.
        rewardGrid.repositionNow = true;
    }
}
