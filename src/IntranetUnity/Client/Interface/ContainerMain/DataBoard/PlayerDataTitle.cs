/*
 * Fills the player header with the name, portrait, VIP level and a VIP gift badge from PlayerData,
 * and plays three flash effects at random intervals. Awake caches the child widgets and starts
 * three separate Invoke loops. Each Flash method shows and restarts its animation, schedules its
 * own hide 1.5 seconds later, and then reschedules itself. UpdateView runs on Start and on each
 * later enable, while UpdatePhoto and UpdateNewVipGift refresh single parts.
 */
using UnityEngine;

/********************************************
 * 名字
 * vip
 * 头像
 * 铜钱
 * 铜币
 ********************************************/
public class PlayerDataTitle : MonoBehaviour
{
	private UILabel labelName;		// 玩家名字
	private UISprite photo;			// 主角头像
	private VipLevel vipLevel;		// Vip等级
	private GameObject vipGiftNew;	// Vip礼包提示

    /// <summary>
    /// Each flash waits a random time between minFlashTime and maxFlashTime seconds. Both values
    /// are read in Awake and again at every reschedule.
    /// </summary>
    public float minFlashTime = 3.0f;  //在一定时间范围中的随机闪光，最小闪光时间
    public float maxFlashTime = 10.0f; 

	private bool mStarted = false;


    private UISpriteAnimation spriteAniCoin;
    private UISpriteAnimation spriteAniIngot;
    private UISpriteAnimation spriteAniVip;

	private void Awake()
	{
        labelName = transform.FindChild("Profile/Name").GetComponent<UILabel>();
        photo = transform.FindChild("Profile/Portrait").GetComponent<UISprite>();

        // Each effect draws its own delay, so the three effects do not flash together.
        float flashTime = UnityEngine.Random.Range(minFlashTime, maxFlashTime);   //在一定时间范围中的随机闪光，避免闪光过于规律化
        spriteAniCoin = transform.FindChild("CoinFlash").GetComponent<UISpriteAnimation>();
        spriteAniCoin.gameObject.SetActive(false);
        Invoke("FlashCoin", flashTime);

        flashTime = UnityEngine.Random.Range(minFlashTime, maxFlashTime);
        spriteAniIngot = transform.FindChild("IngotFlash").GetComponent<UISpriteAnimation>();
        spriteAniIngot.gameObject.SetActive(false);
        Invoke("FlashIngot", flashTime);

        flashTime = UnityEngine.Random.Range(minFlashTime, maxFlashTime);
        spriteAniVip = transform.FindChild("VipFlash").GetComponent<UISpriteAnimation>();
        spriteAniVip.gameObject.SetActive(false);
        Invoke("FlashVip", flashTime);

		vipLevel = transform.Find("Profile/Vip_Level").GetComponent<VipLevel>();
		vipGiftNew = vipLevel.transform.FindChild("New").gameObject;
		vipGiftNew.SetActive(false);
	}

    private void Start()
    {
        UpdateView();
        mStarted = true;
    }

	private void OnEnable()
	{
		if (mStarted)
		{
			UpdateView();
		}
	}

    /***************************
     * 更新View
	 **************************/
    public void UpdateView()
    {
        labelName.text = PlayerData.Name;
        photo.spriteName = PlayerData.PhotoPath;
        // The button's normal sprite is kept equal to the portrait, so returning to the normal
        // state shows the current portrait.
        photo.GetComponent<UIButton>().normalSprite = photo.spriteName;
        vipLevel.SetValue(PlayerData.VipLevel);
		UpdateNewVipGift();
    }
    /***************************
     * 同步头像
     **************************/
    public void UpdatePhoto()
    {
        photo.spriteName = PlayerData.PhotoPath;
        photo.GetComponent<UIButton>().normalSprite = photo.spriteName;
    }

    /***************************
     * 更新vipNew
     **************************/
    public void UpdateNewVipGift()
    {
		// The badge shows while VipGiftLevel is below VipLevel. For example, a gift level of 2
		// with VIP 3 shows it, while 3 and 3 hides it.
		vipGiftNew.SetActive(PlayerData.VipGiftLevel < PlayerData.VipLevel);
    }


    /***************************
     * 闪光特效
     **************************/
    public void FlashCoin()
    {
        spriteAniCoin.gameObject.SetActive(true);
        spriteAniCoin.ResetToBeginning();
        // The effect hides after 1.5 s. The next flash comes at least minFlashTime later, which is
        // 3 s by default, so the hide lands before the next flash.
        Invoke("HideFlashCoin", 1.5f);

        float flashTime = UnityEngine.Random.Range(minFlashTime, maxFlashTime);
        Invoke("FlashCoin", flashTime);
    }
    private void HideFlashCoin()
    {
        spriteAniCoin.gameObject.SetActive(false);
    }



    public void FlashIngot()
    {
        spriteAniIngot.gameObject.SetActive(true);
        spriteAniIngot.ResetToBeginning();
        Invoke("HideFlashIngot", 1.5f);

        float flashTime = UnityEngine.Random.Range(minFlashTime, maxFlashTime);
        Invoke("FlashIngot", flashTime);
    }
    private void HideFlashIngot()
    {
        spriteAniIngot.gameObject.SetActive(false);
    }

    public void FlashVip()
    {
        spriteAniVip.gameObject.SetActive(true);
        spriteAniVip.ResetToBeginning();
        Invoke("HideFlashVip", 1.5f);

        float flashTime = UnityEngine.Random.Range(minFlashTime, maxFlashTime);
        Invoke("FlashVip", flashTime);
    }
    private void HideFlashVip()
    {
        spriteAniVip.gameObject.SetActive(false);
    }
}
