/*
 * Formats a number of seconds as hours, minutes and seconds in the attached UILabel each time
 * Seconds is set.
 */
using UnityEngine;

public class TimeLabel : MonoBehaviour
{

    UILabel mLabel;
    void Awake()
    {
        mLabel = GetComponent<UILabel>();
    }

    float mSeconds;
    public float Seconds
    {
        get
        {
            return mSeconds;
        }
        set
        {
            mSeconds = value;
            updateTime(value);
        }
    }

    void updateTime(float second)
    {
        if(second < 0)second = 0;
        // Whole days are dropped and negatives clamp to zero. For example, 3725 gives 01：02：05
        // with full-width colons, and 90000 wraps to 01：00：00.
        int t = (int)second % 86400;
        int hour = t / 3600;
        int min = (t / 60) % 60;
        int s = t % 60;

        mLabel.text = string.Format("{0:00}：{1:00}：{2:00}",hour, min, s);
    }
}
