/*
 * On finish, opens CardDisplay for the card selected in LeaderCardMain, with background close and
 * popup scale on. It shows the text whose id is Config.Value as the tips, and sets
 * CardDisplay.bootcamp.
 */
using UnityEngine;

public class BootcampStepPreviewLeaderCard : BootcampStep
{
    public BootcampStepPreviewLeaderCard(int id)
        : base(id)
    {
    }

    public override void Execute()
    {
        base.Execute();
    }

    public override void OnFinish()
    {
        base.OnFinish();

        LeaderCardMain leaderCardMain = GameObject.FindObjectOfType<LeaderCardMain>();

        int cardId = leaderCardMain.SelectCardId;

        CardDisplay cardDisplay = CardDisplay.Instance;
        cardDisplay.EnableBackgroundClose(true);

        cardDisplay.SetPopupScale(true);

        // The selected id is passed negated; the leader-card put step treats a negative
        // CardDisplay id as the leader card.
        cardDisplay.InitData(-cardId);
        
        int tips_text_id = Config.Value;
        UILabel LabelTips = cardDisplay.LabelTips;
        LabelTips.text = GameConfig.Prop.GetText(tips_text_id);

        

        CardDisplay.bootcamp = true;// 新手引导的小手不影响规则解释
    }
}
