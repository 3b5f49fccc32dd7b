/*
 * Draws one site tile in the lobby grid. The tile's position in the parent UIGrid picks the match
 * config entry (position + 1), which fills the title, scene sprite and reward items. A click
 * passes that 1-based index to the parent PVPMain's SelectSite.
 */
using UnityEngine;

public class PVPSite : MonoBehaviour {


    private UILabel title;
    private UISprite scene;

    private UIGrid grid;
    private RewardItem rewardCoin;
    private RewardItem rewardGem;

    /// <summary>
    /// Gives the 0-based position within the parent UIGrid; UpdateView and the click handler both
    /// derive the site from it.
    /// </summary>
    private int GetIndex()
    {
        UIGrid table = GetComponentInParent<UIGrid>();

        return table.GetIndex(transform);
    }

    private void Awake()
    {
        this.title = transform.Find("Title").GetComponent<UILabel>();
        this.scene = transform.Find("SceneTex").GetComponent<UISprite>();
        this.grid = transform.Find("Reward/Grid").GetComponent<UIGrid>();
        this.rewardCoin = this.grid.transform.Find("Reward_Coin").GetComponent<RewardItem>();
        this.rewardGem = this.grid.transform.Find("Reward_Gem").GetComponent<RewardItem>();


        UIEventListener.Get(this.gameObject).onClick = OnClickPVPSite;
    }
	// Use this for initialization
	void Start () {
        UpdateView();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void UpdateView()
    {
        int index = GetIndex();
        // Tags follow the position: the first tile gets PVPSite0 while it shows config entry 1.
        tag = string.Format("PVPSite{0}", index);
        GameConfig.MatchData match = GameConfig.Prop.propMatch.Get(index + 1);
        title.text = match.Title;
        scene.spriteName = match.TexScene;

        GameConfig.MatchDataReward reward = match.Reward;
		if (reward.Coin > 0)
        {
            this.rewardCoin.SetNum(reward.Coin);
        }
        // The coin item is hidden when the reward is 0 or less, and SetNum is skipped in that
        // case.
        this.rewardCoin.gameObject.SetActive(reward.Coin > 0);

		string gemRange = match.GetGemRange();
        this.rewardGem.SetNum(gemRange);
		// The gem item hides only when the range text is exactly "0".
		this.rewardGem.gameObject.SetActive(!gemRange.Equals ("0"));

        this.grid.repositionNow = true;


    }

    private void OnClickPVPSite(GameObject go)
    {
        int index = GetIndex();
        // Only positions 0 and 1 (sites 1 and 2) go on to SelectSite; later tiles show text 21201
        // instead.
        if (index > 1)
        {
            HintContainer.Create(GameConfig.Prop.GetText(21201));
            return;
        }

        PVPMain parent = GetComponentInParent<PVPMain>();
        parent.SelectSite(index + 1);
    }
}
