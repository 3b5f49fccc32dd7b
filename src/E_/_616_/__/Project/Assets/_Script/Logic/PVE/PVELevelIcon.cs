/*
 * Keeps a level's NGUI icon pinned over its world position on the terrain camera's view and
 * shrinks the icon as that camera rises. It shows the level's name, portrait, outline and elite
 * stars according to player progress. Clicks open the level panel only when the level is playable
 * and the camera's click lock is free. OpenStage locks camera input while the opening effect
 * plays, then releases the lock and runs the tutorial steps.
 */
using UnityEngine;
using System.Collections;

public class PVELevelIcon : MonoBehaviour
{
    Camera mTerrainCamera;
    Vector3 mPosWorld;
    public int mLevelIndex;
    UISprite mFrame;
    UISprite mOutline;
    UISprite mPortrait;
    UILabel mName;
    UISprite mOpen;
    TweenScale ts;
    void Awake()
    {
        // Looks up the child widgets by fixed names, so a prefab without Frame, Outline, Portrait,
        // Name or Open fails here.
        mTerrainCamera = GameObject.Find("TerrainCamera").GetComponent<Camera>();
        mFrame = transform.FindChild("Frame").GetComponent<UISprite>();
        mOutline = transform.FindChild("Outline").GetComponent<UISprite>();
        mPortrait = transform.FindChild("Portrait").GetComponent<UISprite>();
        mName = transform.FindChild("Name").GetComponent<UILabel>();
        mOpen = transform.Find("Open").GetComponent<UISprite>();
        mOpen.gameObject.SetActive(false);
        ts = GetComponent<TweenScale>();
    }

    public void InitData(Vector3 pos, int levelIndex, bool ani = false )
    {
        mPosWorld = pos;
        mLevelIndex = levelIndex;
        updateView(levelIndex);
        updateScreenPos();
        if (ani)
        {
            // The tween's end value is the icon's current scale, and the outline is hidden with an
            // unknown portrait until OpenStage reveals the level.
            ts.to = transform.localScale;
            ts.Play(true);
            NGUIHelper.SetAlpha(mOutline.gameObject, 0);
            mPortrait.spriteName = "Unknown";
        }
    }

    void Update()
    {
        updateScreenPos();
        scaleByCameraHeight();
    }

    public IEnumerator OpenStage()
    {
        // Each call adds one to the camera's lock counter, and the matching calls after the wait
        // remove it, so locks held elsewhere are kept.
        mTerrainCamera.GetComponent<NaviCameraController>().EnableClick(false);
        mTerrainCamera.GetComponent<NaviCameraController>().EnableMovement(false);
        mOpen.gameObject.SetActive(true);
        updateView(mLevelIndex);
        NGUIHelper.SetAlpha(mOutline.gameObject, 0);
        yield return new WaitForSeconds(1.2f);
        NGUIHelper.SetAlpha(mOutline.gameObject, 1);
        mOpen.gameObject.SetActive(false);
        mTerrainCamera.GetComponent<NaviCameraController>().EnableClick(true);
        mTerrainCamera.GetComponent<NaviCameraController>().EnableMovement(true);
        BootcampStepMgr.Instance.ExecuteAll();
    }

    public void updateView(int levelIndex)
    {
        GameConfig.StageData sd = GameConfig.Prop.propStage.Get(levelIndex);
        mName.text = sd.Name;
        if (IsTargetLevel())
        {

            // The target level shows as unknown when it is the stage after newStage, which
            // OpenStage is about to reveal. Otherwise it shows its portrait and outline.
            if (levelIndex == PlayerData.NextStage(PlayerData.newStage, PlayerData.inElite))
            {
                NGUIHelper.SetAlpha(mOutline.gameObject, 0);
                mPortrait.spriteName = "Unknown";
            }
            else
            {
                NGUIHelper.SetAlpha(mOutline.gameObject, 1);
                mPortrait.spriteName = sd.Photo;
            }

            UIButton button = this.GetComponentInChildren<UIButton>();
            // Tags the child button so it can be looked up as the top stage.
            button.tag = "PVEMapTopStage";
        }
        else
        {
            NGUIHelper.SetAlpha(mOutline.gameObject, 0);
            if (isPlayable())
            {
                mPortrait.spriteName = sd.Photo;
            }
            else
            {
                mPortrait.spriteName = "Unknown";
            }
        }


        if (sd.Boss > 0)
        {
            if (PlayerData.inElite)
            {
                // Elite boss stars: with elite data, the stored star count is shown. Without it,
                // the level shows 1 star if reached and 0 if beyond the fight progress. For
                // example, 2 stars fills Star1 and Star2 and leaves Star3 empty.
                int stars = 1;
                EliteData ed = PlayerData.getElite(mLevelIndex);
                if (ed != null)
                {
                    stars = ed.Star;
                }
                else
                {
                    if (mLevelIndex > PlayerData.FightStage)
                    {
                        stars = 0;
                    }
                }

                for (int i = 1; i <= 3; i++)
                {
                    UISprite uiStar = transform.Find(string.Format("Name/Star{0}", i)).GetComponent<UISprite>();
                    uiStar.gameObject.SetActive(true);
                    if (i <= stars)
                    {
                        uiStar.spriteName = "star";
                    }
                    else
                    {
                        uiStar.spriteName = "nostar";
                    }
                }
            }
            else
            {
                for (int i = 1; i <= 3; i++)
                {
                    transform.Find(string.Format("Name/Star{0}", i)).gameObject.SetActive(false);
                }
            }
        }

    }

    void updateScreenPos()
    {
        //World空间的visual pos转为NGUI空间的ui pos
        Vector3 screenPos = mTerrainCamera.WorldToScreenPoint(mPosWorld);

        // The pixel position is turned into fractions of the screen before the NGUI conversion,
        // and z is flattened to 0.
        screenPos.x /= Screen.width;
        screenPos.y /= Screen.height;

        Vector2 uiPos = NGUIHelper.ScreenPosToNGUIPos(new Vector2(screenPos.x, screenPos.y));

        transform.position = new Vector3(uiPos.x, uiPos.y, 0f);
    }

    void scaleByCameraHeight()
    {
        Vector3 v=mTerrainCamera.transform.position;
        // Scale equals 1.25 minus height/2400, clamped to [0, 1]. Heights of 600 or below give 1,
        // 1200 gives 0.75, and 1600 gives about 0.58.
        float scale = -0.00041666668f * v.y + 1.25f;
        scale = Mathf.Clamp01(scale);
        // Skipped while the scale tween runs, so the pop-in animation is not overwritten.
        if (!ts.enabled)
        {
            transform.localScale = new Vector3(scale, scale, scale);
        }

    }

    public void OnLevelIconClick()
    {
        PVEMain pve = GameObject.FindObjectOfType<PVEMain>();
        bool CameraClick = mTerrainCamera.GetComponent<NaviCameraController>().ClickEnabled;
        // ClickEnabled is false while any lock is held, such as during focus flights or OpenStage,
        // so clicks in that time are dropped.
        if (isPlayable() && CameraClick)
        {
            pve.InitMainPanel(mLevelIndex);
        }
    }

    bool isPlayable()
    {
        // Playable means at or before the stage after the current fight progress; IsTargetLevel is
        // the same comparison with equality.
        int destLevel = PlayerData.NextStage(PlayerData.FightStage, PlayerData.inElite);
        return (mLevelIndex <= destLevel);
    }
    public bool IsTargetLevel()
    {
        int destLevel = PlayerData.NextStage(PlayerData.FightStage, PlayerData.inElite);
        return (mLevelIndex == destLevel);
    }

    void fadeOut()
    {
        var anim = NGUITools.AddMissingComponent<TweenColorAnim>(this.gameObject);
        float srcAlpha = NGUIHelper.GetAlpha(this.gameObject);
        // Duration scales with the alpha still to fade: from 0.6 the fade takes 0.3 seconds, and
        // fadeIn from 0.6 takes 0.2 seconds. The frame button is disabled when fading out ends and
        // enabled again when fading in ends.
        float duration = 0.5f * srcAlpha;

        anim.PlayAlphaOnly(srcAlpha, 0f, duration, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN), NGUIHelper.EventDelegate(disableClick));
    }

    void fadeIn()
    {
        var anim = NGUITools.AddMissingComponent<TweenColorAnim>(this.gameObject);
        float srcAlpha = NGUIHelper.GetAlpha(this.gameObject);
        float duration = 0.5f * (1f - srcAlpha);

        anim.PlayAlphaOnly(srcAlpha, 1f, duration, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN), NGUIHelper.EventDelegate(enableClick));
    }

    void disableClick()
    {
        mFrame.GetComponent<UIButton>().enabled = false;
    }

    void enableClick()
    {
        mFrame.GetComponent<UIButton>().enabled = true;
    }
}
