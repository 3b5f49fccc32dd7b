/*
 * Runs server-time timers from a scene object that survives scene loads. AddTimer stores a Timer
 * with its first due time, and Update fires each timer whose due time falls between the previous
 * frame's server time and now. Repeating timers are moved forward by their cycle, one-shot timers
 * are removed after firing, and timers that slipped past unseen are dropped. The two static
 * helpers turn a count of seconds into countdown text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 定时器数据
/// </summary>
public class Timer {
	public Timer() {}
	/// <summary>
	/// Next due time in server seconds; a Cycle of 0 or less makes the timer one-shot.
	/// </summary>
	public int StartTm { get; set; }
	public int Cycle { get; set; }
	public EventDelegate OnTime { get; set; }
}

/// <summary>
/// 定时器
/// </summary>
public class TimerMgr : MonoBehaviour {
	private List<Timer> timerMap = new List<Timer>();

    private static TimerMgr instance = null;

    public static TimerMgr Instance {
		// Null until Awake has run on the component.
		get { return instance; }
    }

    private int lastUpdateTm = 0;

    void Awake() {
        DontDestroyOnLoad(this.gameObject);
        instance = this;
	}
    /// <summary>
    /// False once a timer has been removed, which includes one-shot timers after they fire.
    /// </summary>
    public bool IsValid(Timer timer)
    {
        int index = GetIndex(timer);
        return index >= 0;
    }

    public int GetIndex(Timer timer)
    {
       return timerMap.IndexOf(timer);
    }

    public Timer AddTimer(int expires, int cycle, EventDelegate onTimer) {
        // Negative delays are treated as 0, so the timer is due on the next Update.
        if (expires < 0) {
            expires = 0;
        }
        int timestamp = GApplication.ServerTime;
        Timer timer = new Timer();
        timer.StartTm = timestamp + expires;
        timer.Cycle = cycle;
        timer.OnTime = onTimer;

        timerMap.Add(timer);

        return timer;
    }
    public void RemTimer(Timer timer) {
        timerMap.Remove(timer);
    }
        
    void Update() {
        List<Timer> needRemove = null;
        List<Timer> needExcute = null;
		
        int timestamp = GApplication.ServerTime;

        foreach (Timer timer in timerMap) {
            // A timer fires when its due time lies in the window from lastUpdateTm to now, both
            // ends included; a timer due before the window is removed without firing. Example:
            // with lastUpdateTm 100 and now 101, due times 100 and 101 fire and 99 is dropped. On
            // the first frame lastUpdateTm is 0, so every past due time fires.
            if (lastUpdateTm <= timer.StartTm && timer.StartTm <= timestamp)
            {
                if (needExcute == null) {
                    needExcute = new List<Timer>();
                }
                needExcute.Add(timer);
            } else if (timer.StartTm < timestamp) {
                if (needRemove == null) {
                    needRemove = new List<Timer>();
                }
                needRemove.Add(timer);
            }
        }

        if (needExcute != null) {
            // Callbacks run only after the scan, so a callback can add or remove timers without
            // changing timerMap during the foreach.
            foreach (Timer t in needExcute) {
                t.OnTime.Execute();
                if (t.Cycle > 0) {
                    // Steps past now in whole cycles: due time 100, cycle 30 and now 175 give 130,
                    // then 160, then 190.
                    while (t.StartTm <= timestamp) {
                        t.StartTm += t.Cycle;
                    }
                } else {
                    if (needRemove == null) {
                        needRemove = new List<Timer>();
                    }
                    needRemove.Add(t);
                }
            }
        }
		
        if (needRemove != null) {
            foreach (Timer t in needRemove) {
                timerMap.Remove(t);
            }
        }
		
        lastUpdateTm = timestamp;
    }
    
	//根据秒获取倒计时文本
	public static string GetHMSTime(long remainTime)
	{
		// Gives hours within the day, then minutes and seconds, with no zero padding. For example,
		// 3725 gives 1:2:5, and 90061 gives 1:1:1 because the full day is removed.
		return (remainTime/60 - remainTime/(60*60*24)*24*60)/60 + ":" + (remainTime/60)%60 + ":" + remainTime%60;
	}

	public static string GetDHMSTime(long remainTime){
		// Adds a day prefix only when at least one whole day remains, so 90061 gives 1d 1:1:1.
		if (remainTime/(60*60*24) < 1) {
			return GetHMSTime (remainTime);
		} else {
			return remainTime/(60*60*24) + "d " + GetHMSTime (remainTime);
		}
	}
}
