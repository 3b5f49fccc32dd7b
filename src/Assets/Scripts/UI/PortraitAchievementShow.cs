/*
 * Fills one achievement entry from its config: the title, a description with the finish count, a
 * hint text, the reward icons and a progress bar. Awake caches the child widgets by fixed paths,
 * so UpdateView can only run after Awake. UpdateView looks the achievement up by id and returns
 * without touching the widgets when the manager has none, so the previous content stays on screen.
 * Each reward widget is switched on only when its amount or id is positive, and the grid is then
 * re-laid out. CheckProgressThumb is a separate helper that shows or hides a slider's thumb
 * sprite.
 */
using UnityEngine;
using JaldeLio.Table;
using JaldeLio;

public class PortraitAchievementShow : MonoBehaviour {
    UISprite spriteBg;
    UILabel labelTitle;
    UILabel labelContent;
    UIGrid rewardGrid;
    UISprite rewardPhoto;
    MoneyReward rewardMoney;
    RewardProp rewardProp;
    MoneyReward rewardSkillPoint;
    MoneyReward blackDiamond;
    UILabel hintMessage;      // 提示信息 显示的是 恭喜你完成了该成就\n获得了xxx头像

    ProgressRoll progress;
    UISlider progressBg;
    int mId;

    void Awake() {
        spriteBg = transform.Find("Background").GetComponent<UISprite>();
        labelTitle = transform.Find("Title").GetComponent<UILabel>();
        labelContent = transform.Find("Content").GetComponent<UILabel>();
        hintMessage = transform.Find("HintMessage").GetComponent<UILabel>();
        rewardGrid = transform.Find("Grid").GetComponent<UIGrid>();
        rewardPhoto = rewardGrid.transform.Find("Photo").GetComponent<UISprite>();
        rewardMoney = rewardGrid.transform.Find("Reward/Money_Reward").GetComponent<MoneyReward>();
        rewardProp = rewardGrid.transform.Find("Reward/Reward_Prop").GetComponent<RewardProp>();
        rewardSkillPoint = rewardGrid.transform.Find("Reward/Skill_Point_Reward").GetComponent<MoneyReward>();
        blackDiamond = rewardGrid.transform.Find("Reward/Black_Diamond_Reward").GetComponent<MoneyReward>();
        progress = transform.Find("Progress").GetComponent<ProgressRoll>();
        // The bar starts with no tween, so nothing animates before the first UpdateView.
        progress.SetTween(ProgressRoll.TweenDirection.None);
        progressBg = transform.Find("ProgressBg").GetComponent<UISlider>();
    }

    public void UpdateView(int id) {
        mId = id;
        Achievement achievement = AchievementMgr.Instance.GetItemById(mId);
        if (achievement == null) {
            return;
        }
        GameConfig.AchievementData config = achievement.Config;
        labelTitle.text = config.Title;
        // Description is a format string whose {0} receives the finish count, e.g. "Win {0} games"
        // with Num 10 gives "Win 10 games".
        labelContent.text = string.Format(config.Description, config.Finish.Num);
        GameConfig.PortraitData portraitData = GameConfig.Prop.propPortrait.Get(config.Reward.Photo);
        // portraitData is null when the reward has no matching portrait, and an empty name is
        // passed to the text then.
        hintMessage.text = GameConfig.Prop.GetText(14012, config.Title, portraitData != null ? portraitData.Name : string.Empty);

        var rewardData = config.Reward;
        // A photo reward gets the "item_frame6" background; every other reward gets "item_frame5".
        if (rewardData.Photo > 0) {
            spriteBg.spriteName = "item_frame6";
            rewardPhoto.spriteName = GameConfig.Prop.propPortrait.Get(rewardData.Photo).Photo;
            // Setting the button's normalSprite too keeps the button from swapping back to its old
            // sprite when its state changes.
            rewardPhoto.GetComponent<UIButton>().normalSprite = rewardPhoto.spriteName;
        } else {
            spriteBg.spriteName = "item_frame5";
        }
        rewardPhoto.gameObject.SetActive(rewardData.Photo > 0);
        // One MoneyReward widget serves both currencies, and Coin wins when both are positive, so
        // Ingot is shown only when Coin is 0.
        rewardMoney.gameObject.SetActive(rewardData.Coin > 0 || rewardData.Ingot > 0);
        if (rewardData.Coin > 0) {
            rewardMoney.UpdateView(0, rewardData.Coin);
        } else if (rewardData.Ingot > 0) {
            rewardMoney.UpdateView(1, rewardData.Ingot);
        }
        // As with money, one widget serves both: an item takes priority over a card.
        rewardProp.gameObject.SetActive(rewardData.ItemID > 0 || rewardData.CardID > 0);
        if (rewardData.ItemID > 0) {
            rewardProp.UpdateItemInfo(rewardData.ItemID, rewardData.ItemCount);
        } else if (rewardData.CardID > 0) {
            rewardProp.UpdateCardInfo(rewardData.CardID, rewardData.CardCount);
        }
        rewardSkillPoint.gameObject.SetActive(rewardData.SkillPoint > 0);
        if (rewardData.SkillPoint > 0) {
            rewardSkillPoint.UpdateView(7, rewardData.SkillPoint);
        }
        blackDiamond.gameObject.SetActive(rewardData.BlackDiamond > 0);
        if (rewardData.BlackDiamond > 0) {
            blackDiamond.UpdateView(8, rewardData.BlackDiamond);
        }
        // Children were just activated or hidden, so the grid is asked to lay itself out again.
        rewardGrid.repositionNow = true;

        // The shown progress is clamped to the goal, e.g. 15 done of a goal of 10 shows 10/10.
        int num = Mathf.Min(achievement.Num, config.Finish.Num);
        int total = config.Finish.Num;
        // The bar jumps to 0 without a tween and then tweens forward to num, so it rolls up from
        // zero on every update.
        progress.SetTween(ProgressRoll.TweenDirection.None);
        progress.SetPoint(0, total);
        // With Num 10 the format "{{0}}/{0}" yields "{0}/10", and the counter fills {0} with its
        // running value.
        progress.GetComponentInChildren<UILabelCounter>().strFormat = string.Format("{{0}}/{0}", config.Finish.Num);
        progress.SetTween(ProgressRoll.TweenDirection.Forward);
        progress.SetPoint(num, total);
        // The background slider takes the final fraction at once, e.g. 3 of 10 gives 0.3.
        progressBg.value = (float)num / total;
    }

    /// <summary>
    /// The thumb shows only when bSlider is above 0.25 and slider is strictly between 0.05 and
    /// 0.95; otherwise it is hidden.
    /// </summary>
    public void CheckProgressThumb(UISlider slider, UISlider bSlider) {
        var bThumb = slider.thumb;
        UISprite thumb = bThumb.Find("Thumb").GetComponent<UISprite>();
        if (bSlider.value > 0.25f) {
            thumb.enabled = slider.value > 0.05 && slider.value < 0.95;
        } else {
            thumb.enabled = false;
        }
    }
}
