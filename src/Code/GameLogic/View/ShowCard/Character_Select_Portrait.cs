/*
 * Drives one portrait cell in the portrait picker. UpdateView stores the photo config, the owning
 * SelectPortraitPanel and a display state, then chooses the sprite, the tint colors, the light
 * ring and which click handler the cell runs. Cells that are in use or open either just close the
 * panel or send a photo change and then close it. Locked cells branch on the photo's activation
 * type: a purchase flow, an achievement popup on the panel, or a hint naming the stage to clear.
 * Awake must run before UpdateView, because UpdateView relies on the child references Awake
 * caches.
 */
using UnityEngine;
public class PortraitSelection : MonoBehaviour
{
    public enum PortraitActivateType
    { 
        None = 0,
        BuyActivate,             //购买激活
        AchieveActivate,         //成就激活
        PassActivate             //通关激活
    }

    public enum PortraitState
    {
        Using = 0,              //正在使用
        NonUseButOpen,          //未使用但已开启
        NotOpen                 //未开启
    }

    public PortraitSelection.PortraitActivateType portraitActivateType = PortraitSelection.PortraitActivateType.None;
    public PortraitSelection.PortraitState portraitState = PortraitState.NonUseButOpen;
    public GameConfig.PhotoData mPhotoData;

    private UISprite _portrait;
    private GameObject _portraitLightRing;
    private UIButton _btnPortart;
    private GameObject _portraitContainer;
    private SelectPortraitPanel _selectPortraitPanel;

    void Awake()
    {
        _portraitContainer = transform.FindChild("Portrait").gameObject;
        _portrait = transform.FindChild("Portrait/Photo").GetComponent<UISprite>();
        _btnPortart = _portraitContainer.transform.GetComponent<UIButton>();
        _portraitLightRing = _portraitContainer.transform.FindChild("LightRing").gameObject;
        //保证能拖拽滚动
        NGUITools.AddMissingComponent<UIDragScrollView>(_portraitContainer);
    }

    public void UpdateView(SelectPortraitPanel selectPortraitPanel, PortraitState _state, GameConfig.PhotoData _PhotoData)
    {
        mPhotoData = _PhotoData;
        _selectPortraitPanel = selectPortraitPanel;
        portraitState = _state;
        // The int Type maps onto the enum by position, so 1 is BuyActivate, 2 is AchieveActivate
        // and 3 is PassActivate. The panel groups photos by the same numbers.
        portraitActivateType = (PortraitSelection.PortraitActivateType)_PhotoData.Type;

        //No such photo!
        if (mPhotoData.Art == 0)
        {
            _portrait.spriteName = string.Empty;
            _btnPortart.normalSprite = string.Empty;
        }
        else
        {
            // The sprite name comes from the portrait table keyed by Art. It is copied to the
            // button's normal sprite so the button shows the same image when it swaps sprites for
            // its states.
            _portrait.spriteName = GameConfig.Prop.propPortrait.Get(mPhotoData.Art).Photo;
            _btnPortart.normalSprite = _portrait.spriteName;
        }

        switch (portraitState)
        {
            // Using and NonUseButOpen set the same button tints. They differ only in the light
            // ring, which marks the current photo, and in the click handler.
            case PortraitState.Using:
                //正在使用
                _btnPortart.disabledColor = Color.grey;
                _btnPortart.hover = new Color(1, 200 / 255f, 150 / 255f, 1);
                _btnPortart.defaultColor = Color.white;
                _btnPortart.pressed = new Color(183 / 255f, 163 / 255f, 123 / 255f, 1);

                _portrait.color = Color.white;
                _portraitLightRing.SetActive(true);

                UIEventListener.Get(_portraitContainer).onClick = OnClickBtnUsing;
                break;
            case PortraitState.NonUseButOpen:
                //未使用但已开启
                _btnPortart.disabledColor = Color.grey;
                _btnPortart.hover = new Color(1, 200 / 255f, 150 / 255f, 1);
                _btnPortart.defaultColor = Color.white;
                _btnPortart.pressed = new Color(183 / 255f, 163 / 255f, 123 / 255f, 1);

                _portrait.color = Color.white;
                _portraitLightRing.SetActive(false);

                UIEventListener.Get(_portraitContainer).onClick = OnClickBtnOpen;
                break;
            case PortraitState.NotOpen:
                //未开启
                _btnPortart.disabledColor = new Color(0.35f, 0.35f, 0.35f, 1);
                _btnPortart.hover = new Color(0.35f, 0.35f, 0.35f, 1);
                _btnPortart.defaultColor = new Color(0.35f, 0.35f, 0.35f, 1);
                _btnPortart.pressed = new Color(0.35f, 0.35f, 0.35f, 1);

                _portrait.color = new Color(0.35f, 0.35f, 0.35f, 1);
                _portraitLightRing.SetActive(false);
                // The handler depends on how the photo unlocks. Type None assigns no handler here.
                if (portraitActivateType == PortraitActivateType.BuyActivate)
                {
                    UIEventListener.Get(_portraitContainer).onClick = OnClickBtnBuy;
                }
                else if (portraitActivateType == PortraitActivateType.AchieveActivate)
                {
                    UIEventListener.Get(_portraitContainer).onClick = OnClickBtnAchieve;
                }
                else if (portraitActivateType == PortraitActivateType.PassActivate)
                {
                    UIEventListener.Get(_portraitContainer).onClick = OnClickBtnPass;
                }
 
                break;
            default:
                break;
        }
    }

    //使用中
    private void OnClickBtnUsing(GameObject go)
    {
        _selectPortraitPanel.Hide();
    }

    //选择头像
    private void OnClickBtnOpen(GameObject go)
    {
        // Art identifies the photo in the change request, and the panel closes right after sending
        // it.
        Server.Send(NetProtocol.Server.chgPhoto(mPhotoData.Art));
        _selectPortraitPanel.Hide();
    }

    //购买激活
    private void OnClickBtnBuy(GameObject go)
    {
        GameConfig.PortraitData model = GameConfig.Prop.propPortrait.Get(mPhotoData.Art);
        // The coin price is checked first. The ingot price is used only when the coin price is
        // zero or less. If neither price is positive, the click does nothing.
        if (model.Price.Coin > 0)
        {
            //金币
            if (PlayerData.Coin < model.Price.Coin)
            {
                 HintContainer.Create(GameConfig.Prop.GetText(10008));
                return;
            }
            // The message is the photo's Msg template formatted with the price and the portrait
            // name. OnClickBtnBuyCommit runs once the player confirms. This path passes 0 as the
            // second argument; the ingot path passes 1.
            ExpendBox.Create(GameConfig.Prop.GetText(mPhotoData.Msg, model.Price.Coin, model.Name), 0, model.Price.Coin, OnClickBtnBuyCommit);
        }
        else if (model.Price.Ingot > 0)
        {
            //钻石
            if (PlayerData.Ingot < model.Price.Ingot)
            {
                // With too few ingots, a confirm box opens instead of a purchase. Its action
                // closes this panel, closes any CharacterInfoPanel and loads the Recharge scene.
                ConfirmBox.Create(GameConfig.Prop.GetText(13301, model.Price.Ingot), () => 
                {
                    _selectPortraitPanel.Hide();
                    CharacterInfoPanel _CharacterInfoPanel = GameObject.FindObjectOfType<CharacterInfoPanel>();
                    if (_CharacterInfoPanel)
                    {
                        _CharacterInfoPanel.Hide();
                    }
                    UIWindowManager.LoadScene("Recharge");
                    return;
                });
                return;
            }
            ExpendBox.Create(GameConfig.Prop.GetText(mPhotoData.Msg, model.Price.Ingot, model.Name), 1, model.Price.Ingot, OnClickBtnBuyCommit);
        }
    }

    //购买激活回调
    public void OnClickBtnBuyCommit()
    {
        // The loading indicator stays up until something ends it.
        // SelectPortraitPanel.SuccessActivate calls Loading.End.
        Loading.Begin(0.4f);
        Server.Send(NetProtocol.Server.buyPhoto(mPhotoData.Art));
    }

    //成就激活
    private void OnClickBtnAchieve(GameObject go)
    {
        // The achievement view is shown by the owning panel, keyed by this photo's AchievementID.
        _selectPortraitPanel.ShowPortraitAchievement(mPhotoData.AchievementID);
    }

    //通关激活
    private void OnClickBtnPass(GameObject go)
    {
        GameConfig.PortraitData _PortraitData = GameConfig.Prop.propPortrait.Get(mPhotoData.Art);
        // The hint fills the Msg template with the name of stage StageID and the portrait name.
        HintContainer.Create(
            GameConfig.Prop.GetText(
                mPhotoData.Msg,
                GameConfig.Prop.propStage.Get( mPhotoData.StageID ).Name,
                _PortraitData.Name
                ));
    }
}
