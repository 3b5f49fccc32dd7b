using UnityEngine;

// The introduction shown over a screen at a tutorial step (the guide with a dark background, child
// "Introduce"); after the given seconds the player may tap it away.
public class UIIntroducePanel : MonoBehaviour
{
    private GameObject panel;
    private GameObject clickToContinue;

    void Awake()
    {
        panel = transform.Find("Introduce").gameObject;
        clickToContinue = panel.transform.Find("ClickToContinue").gameObject;
        UIEventListener.Get(panel).onClick = OnClickPanel;
        panel.SetActive(false);
    }

    public void Show(float seconds)
    {
        CancelInvoke("EnableContinue");
        panel.SetActive(true);
        clickToContinue.SetActive(false);
        Invoke("EnableContinue", seconds);
    }

    public void Hide()
    {
        CancelInvoke("EnableContinue");
        panel.SetActive(false);
    }

    void EnableContinue()
    {
        clickToContinue.SetActive(true);
    }

    void OnClickPanel(GameObject go)
    {
        if (clickToContinue.activeSelf)
        {
            Hide();
        }
    }
}
