using UnityEngine;

// One hint of the HintContainer: shows its text, then goes away after its time.
public class HintNode : MonoBehaviour
{
    private UILabel labelText;

    void Awake()
    {
        labelText = transform.Find("Label").GetComponent<UILabel>();
    }

    public void Show(string text, float time)
    {
        labelText.text = text;
        Invoke("Hide", time);
    }

    public void Hide()
    {
        CancelInvoke("Hide");
        NGUITools.Destroy(gameObject);
    }
}
