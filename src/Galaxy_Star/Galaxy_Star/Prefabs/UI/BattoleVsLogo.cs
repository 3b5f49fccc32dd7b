/*
 * Drives the VS logo effects. Awake hides the crack and highlight textures, found by name anywhere
 * in the scene. SmashOnGround shows the crack with a sound and shakes the main camera. OpenPanel
 * clears the crack, opens the BattleVsMain above this object and fades out the battle colour.
 */
using UnityEngine;

public class BattleVsLogo : MonoBehaviour
{
    UITexture textureCrack;
    UITexture textureHighlight;
    public AudioClip soundSmash;
    public float shakeTm = 0.3f;
    public Vector3 shakeRange = new Vector3(0.1f, 0.1f, 0.1f);

    void Awake()
    {
        textureCrack = GameObject.Find("VSCrack").GetComponent<UITexture>();
        textureCrack.alpha = 0f;
        textureHighlight = GameObject.Find("VSHighlight").GetComponent<UITexture>();
        textureHighlight.alpha = 0f;
    }

    public void SmashOnGround()
    {
        NGUITools.PlaySound(soundSmash);
        textureCrack.alpha = 1f;
        ShakeCamera(shakeTm, shakeRange);
    }

    public void ShakeCamera(float time,Vector3 range)
    {
        // The main camera must carry a Shake component; the time and range are set before starting
        // it.
        Shake shake = Camera.main.GetComponent<Shake>();
        shake.shakeTime = time;
        shake.shakeRange = range;
        shake.StartShake();
    }

    public void OpenPanel()
    {
        textureCrack.alpha = 0f;
        BattleVsMain main = NGUITools.FindInParents<BattleVsMain>(transform);
        main.Open();
        Battle.Instance.TweenColorFadeOut();
    }

    public void ShowHighlight()
    {
        textureHighlight.GetComponent<Animation>().Play("VSHighlight");
    }
}
