/*
 * Records the server packets of a watched battle into per-round logs and replays them through the
 * client's packet handlers. It also keeps per-round lists of viewer comments, which are shown as
 * barrage items. Initialize seeds round 0 and turns recording on. AddLog appends packets, opens a
 * new round on each round-start packet, and replays at once when the enter-battle packet arrives.
 * NextRound advances the replay and, once the recorded data runs out, asks the server for more.
 * AddReview files comments by round, writeReview sends the player's own, and Terminate stops
 * recording and drops everything; these calls share curRound, logStep and fetchTime through the
 * singleton.
 */
using System;
using System.Collections.Generic;
using GalaxyNet;
using GalaxyUtility;
using NetProtocol;
using LitJson;
using UnityEngine;

public class BattleLog
{
    /// <summary>
    /// Created lazily on first access, with no locking.
    /// </summary>
    static BattleLog instance;
    public static BattleLog Instance
    {
        get 
        {
            if (instance == null)
            {
                instance = new BattleLog();
            }
            return instance;
        }
    }

    /// <summary>
    /// Hashes of packet type names, so the checks in AddLog compare Packet.Type as plain integers.
    /// </summary>
    private static class PacketTypeHashCode
    {
        public static int EnterBattle = StrUtility.HashString("enterBattle");
        public static int FightStart = StrUtility.HashString("FightStart");
        public static int RoundStart = StrUtility.HashString("roundStart");
        public static int GetCard = StrUtility.HashString("getCard");
        public static int WaitPut = StrUtility.HashString("waitPut");
        public static int WaitRound = StrUtility.HashString("waitRound");
        public static int addXcard = StrUtility.HashString("addXcard");
        public static int Accomplete = StrUtility.HashString("accomplete");
        public static int AccompleteReason = StrUtility.HashString("accompleteReason");
        public static int EnterBattleLog = StrUtility.HashString("enterBattleLog");
    }
    
    public int FightSn { get; internal set; }
    /// <summary>
    /// Gates AddLog, NextRound and AddReview; Terminate clears it.
    /// </summary>
    public bool Active { get; internal set;}
    /// <summary>
    /// Step number of the last received packet, sent back in loadLog so the server can continue
    /// from that point.
    /// </summary>
    int logStep;
    /// <summary>
    /// Index into both roundLogs and roundReviews; the two lists always grow together, so the index
    /// is valid in both.
    /// </summary>
    int curRound;
    /// <summary>
    /// Time.time of the last fetch request; every AddLog resets it to 0 so the next NextRound may
    /// fetch at once.
    /// </summary>
    float fetchTime;
    List<RoundLog> roundLogs = new List<RoundLog>();
    List<RoundReview> roundReviews = new List<RoundReview>();

    /// <summary>
    /// Must run before AddLog, Playback or NextRound, because they index the lists, which must not
    /// be empty. The round 0 entries collect packets that arrive before the first round-start.
    /// </summary>
    public void Initialize(int sn)
    {
        FightSn = sn;
        logStep = 0;
        curRound = 0;
        roundLogs.Clear();
        roundLogs.Add(new RoundLog(0));
        roundReviews.Clear();
        roundReviews.Add(new RoundReview(0));
        this.Active = true;
    }

    public void AddLog(int step, Packet packet)
    {
        if (!Active)
        {
            return;
        }
        int packetType = packet.Type;
        bool addThis = true;
        // These control packets are dropped when the last packet of the newest round already has
        // the same type, so a repeated waitPut directly after a waitPut is not stored twice.
        if (packetType == PacketTypeHashCode.EnterBattle ||
            packetType == PacketTypeHashCode.RoundStart ||
            packetType == PacketTypeHashCode.FightStart ||
            packetType == PacketTypeHashCode.WaitPut ||
            packetType == PacketTypeHashCode.WaitRound ||
            packetType == PacketTypeHashCode.Accomplete ||
            packetType == PacketTypeHashCode.AccompleteReason
        )
        {
            Packet lastPacket = roundLogs[roundLogs.Count-1].Last();
            if (lastPacket != null && lastPacket.Type == packetType)
            {
                addThis = false;
            }
        }

        // The step number and fetch timer are updated even when the packet is dropped.
        logStep = step;
        fetchTime = 0;
        if (addThis) 
        {
            // A round-start opens a new round numbered by the current count; right after
            // Initialize the count is 1, so the first round-start creates round 1 and becomes its
            // first packet.
            if (packetType == PacketTypeHashCode.RoundStart)
            {
                roundLogs.Add(new RoundLog(roundLogs.Count));
                roundReviews.Add(new RoundReview(roundReviews.Count));
            }
            roundLogs[roundLogs.Count-1].AddLog(packet);
            if (packetType == PacketTypeHashCode.EnterBattle)
            {
                // The same packet object is stored and then retyped, so replay dispatches it as
                // enterBattleLog both now and later.
                packet.SetType(PacketTypeHashCode.EnterBattleLog);
                Playback();
            }
        }
    }

    /// <summary>
    /// Plays only packets of curRound not yet replayed; each RoundLog keeps its own cursor.
    /// </summary>
    public void Playback()
    {
        RoundLog curLog = roundLogs[curRound];
        curLog.Playback();
    }

    public void PlaybackReview()
    {
        RoundReview curReview = roundReviews[curRound];
        curReview.Playback();
    }

    /// <summary>
    /// If later rounds exist, advances only when the current round is fully replayed, then plays.
    /// On the last round it plays any remaining packets, or, if all are played, requests more log
    /// data. Requests go out at most once per 10 seconds: with fetchTime 25, calls before time 35
    /// send nothing.
    /// </summary>
    public void NextRound()
    {
        if (!Active)
        {
            return;
        }
        if (curRound < roundLogs.Count - 1)
        {
            RoundLog curLog = roundLogs[curRound];
            if (curLog.Finish)
            {
                curRound ++;
            }
            Playback();
        }
        else
        {
            RoundLog newLog = roundLogs[curRound];
            if (!newLog.Finish)
            {
                Playback();
            }
            else
            {
                if (Time.time - fetchTime > 10.0f)
                {
                    Server.Send(NetProtocol.Server.loadLog(FightSn, logStep));
                    // Reviews are requested for the round after the current one, the round the
                    // next log data would open.
                    Server.Send(NetProtocol.Server.loadReview(FightSn, curRound+1));
                    fetchTime = Time.time;
                    GLog.Log(string.Format("<color=yellow>BattleLog: Fetch Log FightSn({0}) step({1}) curRound({2})</color>", FightSn, logStep, curRound));
                }
            }
        }
    }

    /// <summary>
    /// Leaves the lists empty, so Playback and PlaybackReview need Initialize again before use.
    /// </summary>
    public void Terminate()
    {
        Active = false;
        roundLogs.Clear();
        roundReviews.Clear();
    }

    public void Print()
    {
        for(int i= 0; i < roundLogs.Count; ++i)
        {
            GLog.Log(string.Format("===========Round {0}============\n{1}", i, roundLogs[i].Print()));
        }
    }

    /// <summary>
    /// Expects a JSON array whose items carry a Round and a Saying, where Saying is itself a
    /// JSON-encoded Review. Items for a round that has no RoundReview yet are discarded.
    /// </summary>
    public void AddReview(string jsonData)
    {
        if (!Active)
        {
            return;
        }
        ReviewData[] currData = JsonMapper.ToObject<ReviewData[]>(jsonData);
        foreach(ReviewData data in currData)
        {
            if (data.Round < roundReviews.Count)
            {
                RoundReview roundReview = roundReviews[data.Round];
                roundReview.AddReview(data.GetReview());
            }
        }
    }

    /// <summary>
    /// Shows one comment at once without storing it in any round.
    /// </summary>
    public void ownReview(string saying)
    {
        Review review = JsonMapper.ToObject<Review>(saying);
        ShowBarragePanel.Create(new BarrageItem() {
            size = review.Size,
            content = review.Content,
            color = review.Color,
            bold = review.Bold
        });
    }

    public void writeReview(string content, int color, int size, int bold)
    {
        Review review = new Review();
        review.Color = color;
        review.Content = content;
        review.Size = size;
        review.Bold = bold;
        // Counts how many of color, size and bold are positive; for example color 3, size 0 and
        // bold 1 give 2. The count is sent with the comment, tagged with curRound.
        int styleCount = 0;
        if (color > 0)
        {
            styleCount++;
        }
        if (size > 0)
        {
            styleCount++;
        }
        if (bold > 0)
        {
            styleCount++;
        }
        string saying = JsonMapper.ToJson(review);
        Server.Send(NetProtocol.Server.addReview(styleCount, FightSn, curRound, saying));
    }


    /// <summary>
    /// Packets of one round plus curIndex, the position of the first packet not yet replayed.
    /// </summary>
    private class RoundLog
    {
        List<Packet> logs = new List<Packet>();
        int curIndex;
        public RoundLog(int round)
        {
            Round = round;
        }

        public int Round { get; internal set; }
        /// <summary>
        /// True once every stored packet has been replayed; adding a packet makes it false again.
        /// </summary>
        public bool Finish { get { return curIndex == logs.Count; } }
        public void AddLog(Packet packet)
        {
            logs.Add(packet);
        }

        public Packet Last()
        {
            if (logs.Count > 0)
            {
                return logs[logs.Count-1];
            }
            return null;
        }

        public void Playback()
        {
            GLog.Log(string.Format("<color=yellow>BattleLog: Playback round({0})</color>", Round));
            for(int i = curIndex; i < logs.Count; ++i)
            {
                Packet packet = logs[i];
                // A handler exception is logged and replay continues, so one failing packet does
                // not block the rest of the round.
                try
                {
                    Utility.CallClientMethod(packet);
                }
                catch(Exception e)
                {
                    GLog.Exception(e);
                }
            }
            curIndex = logs.Count;
        }

        public string Print()
        {
            string log = string.Empty;
            for(int i = 0; i < logs.Count; ++i)
            {
                log = string.Format("{0}\n{1}", log, Utility.translatePacketType(logs[i].Type));
            }
            return log;
        }
    }

    private class ReviewData
    {
        public int Round { get; set; }
        public string Saying { get; set; }
        public Review GetReview()
        {
            Review review = JsonMapper.ToObject<Review>(Saying);
            return review;
        }
    }
    private class Review
    {
        public int Color { get; set; }
        public string Content { get; set; }
        public int Size { get; set; }
        public int Bold { get; set; }
    }
    /// <summary>
    /// Uses the same cursor scheme as RoundLog, so each comment is shown once.
    /// </summary>
    private class RoundReview
    {
        List<Review> reviews = new List<Review>();
        int curIndex;

        public RoundReview(int round)
        {
            Round = round;
        }
        public int Round { get; internal set; }

        public void AddReview(Review review)
        {
            reviews.Add(review);
        }

        public void Playback()
        {
            GLog.Log(string.Format("<color=yellow>BattleLog: Review Playback round({0})</color>", Round));
            for(int i = curIndex; i < reviews.Count; ++i)
            {
                Review review = reviews[i];
                ShowBarragePanel.Create(new BarrageItem() {
                    size = review.Size,
                    content =review.Content,
                    color= review.Color,
                    bold = review.Bold
                });
            }
            curIndex = reviews.Count;
        }
    }

}
