/*
 * Spring-scrolls a panel like SpringPanel, but raises a list of EventDelegates when the spring
 * settles.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpringPanelX : SpringPanel
{
    public List<EventDelegate> onFinish = new List<EventDelegate>();

    public void AddOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Add(onFinish, del);
    }

    void OnFinish()
    {
        EventDelegate.Execute(onFinish);
    }



    static public SpringPanelX Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanelX sp = go.GetComponent<SpringPanelX>();

        if (sp == null)
        {
            sp = go.AddComponent<SpringPanelX>();
        }

        sp.target = pos;
        sp.strength = strength;
        // Routes the base single-callback onFinished into the onFinish list, replacing any earlier
        // onFinished delegate.
        sp.onFinished = new OnFinished(sp.OnFinish);
        sp.enabled = true;
        return sp;
    }
}
