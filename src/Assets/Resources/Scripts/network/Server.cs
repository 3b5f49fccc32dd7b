/*
 * Builds the client's outgoing request packets: each public static method hands a command name
 * string and its arguments, in a fixed positional order, to Utility.MakeProtocol and returns the
 * resulting Packet. Most methods pass their parameters straight through. Some first pack values
 * into JSON text, either with LitJson's JsonMapper or with string.Format and the local EscapeJson
 * helper, and send that text as one string argument. Many methods also call Loading.Begin(0.4f),
 * and roomReady writes MainContainer.readyRoomSn. These side effects run when the packet is built,
 * not when it is sent.
 */
using System.Collections.Generic;
using GalaxyNet;
using LitJson;
using UnityEngine;

namespace NetProtocol
{
    /// <summary>
    /// Has no fields of its own, so calls share no state here. Each call returns a fresh Packet
    /// from MakeProtocol, and the receiver reads the arguments by position, so their order is part
    /// of the wire format.
    /// </summary>
    public static class Server
    {

        /// <summary>
        /// The arguments follow the command name "Hello" in parameter order, so the receiver reads
        /// a, then b, then str.
        /// </summary>
        public static Packet Hello(int a, int b, string str)
        {
            return Utility.MakeProtocol("Hello", a, b, str);
        }

        /// <summary>
        /// The name goes before photo on the wire, matching the parameter order.
        /// </summary>
        public static Packet createCharacter(string name, int photo)
        {
            return Utility.MakeProtocol("createCharacter", name, photo);
        }

        /// <summary>
        /// No arguments, so the packet carries only the command name; getTime below works the same
        /// way.
        /// </summary>
        public static Packet Echo()
        {
            return Utility.MakeProtocol("Echo");
        }

        public static Packet getTime()
        {
            return Utility.MakeProtocol("getTime");
        }

        /// <summary>
        /// The log text is passed unchanged as the only argument; no JSON escaping is applied,
        /// unlike XYLogin and the three-argument register.
        /// </summary>
        public static Packet logClient(string log)
        {
            return Utility.MakeProtocol("logClient", log);
        }

        // CHIEFTAIN
        public static Packet loadAche()
        {
            return Utility.MakeProtocol("loadAche");
        }
        /// <summary>
        /// Three integers go in the order aid, num, flag.
        /// </summary>
        public static Packet updAche(int aid, int num, int flag)
        {
            return Utility.MakeProtocol("updAche", aid, num, flag);
        }
        public static Packet getAcheByNum(int aid)
        {
            return Utility.MakeProtocol("getAcheByNum", aid);
        }
        public static Packet buyDiscountGiftPack(int aid)
        {
            return Utility.MakeProtocol("buyDiscountGiftPack", aid);
        }
        public static Packet getGiftPack1()
        {
            return Utility.MakeProtocol("getGiftPack1");
        }
        public static Packet getAcheInfo(int aid)
        {
            return Utility.MakeProtocol("getAcheInfo", aid);
        }
        public static Packet giveElitePoint(int aid)
        {
            return Utility.MakeProtocol("giveElitePoint", aid);
        }
        // 深度限购
        public static Packet limitSellInfo()
        {
            return Utility.MakeProtocol("limitSellInfo");
        }
        /// <summary>
        /// The card id is the only argument.
        /// </summary>
        public static Packet buyLimitSell(int cardId)
        {
            return Utility.MakeProtocol("buyLimitSell", cardId);
        }
        //点击直通车功能
        public static Packet updateEventStatus (int eventId)  {
            // The event id is the only argument.
            return Utility.MakeProtocol ("updateEventStatus", eventId);
        }
        //新获得道具产生
        public static Packet getItem ()
        {
            return Utility.MakeProtocol ("getItem");
        }
        //使用道具一个
        public static Packet useItemOne (int id) 
        {
            // Sends one item id, while useItemAll below sends the command with no id at all.
            return Utility.MakeProtocol ("useItemOne", id);
        }
        //使用道具全部
        public static Packet useItemAll ()
        {
            return Utility.MakeProtocol ("useItemAll");
        }
        // 战斗
        public static Packet solo(int cardSetSn, int level, int leaderCard)
        {
            // Unlike match and contest just below, this builds the packet without calling
            // Loading.Begin; the order is cardSetSn, level, leaderCard.
            return Utility.MakeProtocol("solo", cardSetSn, level, leaderCard);
        }
        public static Packet match(int cardSetSn, int siteIndex, int leaderCardId)
        {
            // Loading.Begin runs before MakeProtocol, at build time, so it fires even if the
            // caller never sends the packet. The same call with 0.4f recurs in many methods below.
            Loading.Begin(0.4f);
            return Utility.MakeProtocol("match", cardSetSn, siteIndex, leaderCardId);
        }
        public static Packet contest(int cardSetSn, int leaderCardId)
        {
            Loading.Begin(0.4f);
            // There is no "contest" command; the request reuses "signIn" with the mode fixed at 3,
            // and the card set and leader card are packed into a PVPMatchData object.
            PVPMatchData data = new PVPMatchData();
            data.sn = cardSetSn;
            data.xcard = leaderCardId;
            // JsonMapper.ToJson takes its keys from PVPMatchData's member names, so renaming those
            // members changes what the server receives. The JSON travels as one string after the
            // mode.
            return Utility.MakeProtocol("signIn", 3, JsonMapper.ToJson(data));
        }

        public static Packet signIn(int mode, int cardSetSn, int leaderCardId, int drillId)
        {
            Loading.Begin(0.4f);
            // Doubled braces are literal braces in string.Format. With cardSetSn 12, leaderCardId
            // 5 and drillId 0 the text is {"sn":12,"xcard":5,"tid":0}; all values are ints, so
            // nothing needs quoting. Compared with contest, this adds the tid key and lets the
            // caller choose the mode.
            string json = string.Format("{{\"sn\":{0},\"xcard\":{1},\"tid\":{2}}}", cardSetSn, leaderCardId, drillId);
            // Every call logs the JSON through GLog, wrapped in a Unity rich-text color tag.
            GLog.Log(string.Format("<color=red>SignIn {0}</color>", json));

            // The mode goes first and the JSON string second, the same layout contest uses.
            return Utility.MakeProtocol("signIn", mode, json);
        }

        public static Packet addContestLock()
        {
            return Utility.MakeProtocol("addContestLock");
        }

        /// <summary>
        /// The four card ids go in parameter order.
        /// </summary>
        public static Packet swapCard(int card1, int card2, int card3, int card4)
        {
            return Utility.MakeProtocol("swapCard", card1, card2, card3, card4);
        }

        /// <summary>
        /// The ids go in the order supportId, jiangId, zhuangBeiId, jinNangId.
        /// </summary>
        public static Packet putCard(int supportId, int jiangId, int zhuangBeiId, int jinNangId)
        {
            return Utility.MakeProtocol("putCard", supportId, jiangId, zhuangBeiId, jinNangId);
        }

        public static Packet dropCard(int cid)
        {
            return Utility.MakeProtocol("dropCard", cid);
        }

        public static Packet quitBattle(int msgId)
        {
            return Utility.MakeProtocol("quitBattle", msgId);
        }

        public static Packet waitRound()
        {
            return Utility.MakeProtocol("waitRound");
        }

        public static Packet openBox()
        {
            return Utility.MakeProtocol("openBox");
        }

        /// <summary>
        /// The target dpid precedes the message id.
        /// </summary>
        public static Packet talk(int dpid, int msgId)
        {
            return Utility.MakeProtocol("talk", dpid, msgId);
        }

        // 沙盘模拟
        public static Packet queryFightStatus()
        {
            return Utility.MakeProtocol("queryFightStatus");
        }

        public static Packet queryFightInfo()
        {
            return Utility.MakeProtocol("queryFightInfo");
        }

        public static Packet loadElite()
        {
            return Utility.MakeProtocol("loadElite");
        }

        /// <summary>
        /// The stage goes before num; resetEliteNum below sends only the stage.
        /// </summary>
        public static Packet eliteQuickFinish(int stage, int num)
        {
            return Utility.MakeProtocol("eliteQuickFinish", stage, num);
        }

        public static Packet resetEliteNum(int stage)
        {
            return Utility.MakeProtocol("resetEliteNum", stage);
        }

        public static Packet buyElitePoint()
        {
            return Utility.MakeProtocol("buyElitePoint");
        }

        public static Packet loadFights()
        {
            return Utility.MakeProtocol("loadFights");
        }

        /// <summary>
        /// The fight serial precedes the step.
        /// </summary>
        public static Packet loadLog(int fightSn, int step)
        {
            return Utility.MakeProtocol("loadLog", fightSn, step);
        }

        public static Packet addReview(int pay, int fightSn, int round, string review)
        {
            // The pay value comes first, then fightSn, round and the review text. The text is
            // passed raw, with no escaping.
            return Utility.MakeProtocol("addReview", pay, fightSn, round, review);            
        }

        public static Packet loadReview(int fightSn, int round)
        {
            return Utility.MakeProtocol("loadReview", fightSn, round);
        }

        public static Packet getAllOpenedCards()
        {
            // Shows the loading call even though the request has no arguments.
            Loading.Begin(0.4f);
            return Utility.MakeProtocol("getAllOpenedCards");
        }

        public static Packet getAllCardSetList()
        {
            return Utility.MakeProtocol("getAllCardSetList");
        }

        public static Packet createNewCardSet()
        {
            return Utility.MakeProtocol("createNewCardSet");
        }

        public static Packet saveCardSetData(int sn, int country, string name, int[] cardSnList)
        {
            // A null list is replaced with an empty array, so the JSON is always array text: null
            // gives "[]" and {3,7} gives "[3,7]".
            if (cardSnList == null)
                cardSnList = new int[0];
            string json = JsonMapper.ToJson(cardSnList);
            // The card list travels as one JSON string in fourth place, after sn, country and
            // name, while the other values go as separate arguments.
            return Utility.MakeProtocol("saveCardSetData", sn, country, name, json);
        }

        public static Packet compose(int id)
        {
            Loading.Begin(0.4f);
            return Utility.MakeProtocol("compose", id);
        }

        public static Packet decompose(int id)
        {
            Loading.Begin(0.4f);
            return Utility.MakeProtocol("decompose", id);
        }
        //门客批量分解
        public static Packet decomposeAll (List<int> list) 
        {
            // The list becomes one JSON array string, for example [4,9] becomes "[4,9]", so any
            // number of ids fits in a single argument.
            string json = JsonMapper.ToJson(list);
            return Utility.MakeProtocol ("decomposeAll", json);
        }
        public static Packet makeEquip(int id)
        {
            return Utility.MakeProtocol("makeEquip", id);
        }

        public static Packet makeTips(int id)
        {
            return Utility.MakeProtocol("makeTips", id);
        }

        public static Packet learnSkillEquip()
        {
            return Utility.MakeProtocol("learnSkillEquip");
        }

        public static Packet learnSkillTips()
        {
            return Utility.MakeProtocol("learnSkillTips");
        }

        public static Packet loadMail()
        {
            return Utility.MakeProtocol("loadMail");
        }

        public static Packet readMail(int sn)
        {
            return Utility.MakeProtocol("readMail", sn);
        }

        public static Packet fetchMailReward(int sn)
        {
            Loading.Begin(0.4f);
            // Only fetching a reward triggers Loading.Begin; readMail and delMail build their
            // packets without it.
            return Utility.MakeProtocol("fetchMailReward", sn);
        }

        public static Packet delMail(int sn)
        {
            return Utility.MakeProtocol("delMail", sn);
        }

        public static Packet queryFamous()
        {
            return Utility.MakeProtocol("queryFamous");
        }
        public static Packet loadFamous()
        {
            return Utility.MakeProtocol("loadFamous");
        }
        public static Packet loadFamousBySn(int pid)
        {
            return Utility.MakeProtocol("loadFamousBySn", pid);
        }
        /// <summary>
        /// The order is aid, xcard, cardset, place.
        /// </summary>
        public static Packet famousSignIn(int aid, int xcard, int cardset, int place)
        {
            Loading.Begin(0.4f);
            return Utility.MakeProtocol("famousSignIn", aid, xcard, cardset, place);
        }
        public static Packet famousCancel(int pid)
        {
            Loading.Begin(0.4f);
            return Utility.MakeProtocol("famousCancel", pid);
        }
        public static Packet famousCutIn(int roomid)
        {
            Loading.Begin(0.4f);
            return Utility.MakeProtocol("famousCutIn", roomid);
        }
        public static Packet famousReject(int bid)
        {
            Loading.Begin(0.4f);
            return Utility.MakeProtocol("famousReject", bid);
        }
        public static Packet famousSetCard(int what, int famePid, int xcard, int cardset)
        {
            // The what selector goes first, then famePid, xcard and cardset.
            return Utility.MakeProtocol("famousSetCard", what, famePid, xcard, cardset);
        }

        public static Packet famousAccept()
        {
            return Utility.MakeProtocol("famousAccept");
        }

        public static Packet loadFriend()
        {
            return Utility.MakeProtocol("loadFriend");
        }
        public static Packet inviteFriend(int pid, string name = null)
        {
            // A missing name becomes an empty string, so MakeProtocol always receives a string in
            // that slot.
            if (name == null)
                name = string.Empty;
            // The name is sent before pid, the reverse of the parameter order. Callers that pass
            // only pid send an empty name.
            return Utility.MakeProtocol("inviteFriend", name, pid);
        }
        public static Packet ackInviteFriend(int pid, int response)
        {
            // The pid precedes the response code.
            return Utility.MakeProtocol("ackInviteFriend", pid, response);
        }

        public static Packet delFriend(int pid)
        {
            return Utility.MakeProtocol("delFriend", pid);
        }


        public static Packet queryFriendMatch(int pid)
        {
            return Utility.MakeProtocol("queryFriendMatch", pid);
        }

        public static Packet ackFriendQuery(int pid, int agree)
        {
            // The pid precedes the agree flag.
            return Utility.MakeProtocol("ackFriendQuery", pid, agree);
        }

        public static Packet friendMatch(int dpid, int cardSetSn, int leaderCardId)
        {
            FriendMatchData data = new FriendMatchData();
            data.sn = cardSetSn;
            data.xcard = leaderCardId;
            // The target player dpid is stored as bid, so the JSON keys come from
            // FriendMatchData's member names (sn, xcard, bid) rather than from these parameter
            // names.
            data.bid = dpid;
            Loading.Begin(0.4f);
            // The whole match description is one JSON string and the only argument of
            // "friendMatch".
            return Utility.MakeProtocol("friendMatch", JsonMapper.ToJson(data));
        }

        public static Packet cancelFriendMatch()
        {
            return Utility.MakeProtocol("cancelFriendMatch");
        }

        public static Packet say(int pid, int tm, string str)
        {
            // The order is pid, tm, then the raw text.
            return Utility.MakeProtocol("say", pid, tm, str);
        }

        public static Packet recruit(string str)
        {
            return Utility.MakeProtocol("recruit", str);
        }

        public static Packet recruitConfirm(int bid)
        {
            return Utility.MakeProtocol("recruitConfirm", bid);
        }

        public static Packet getXcards()
        {
            return Utility.MakeProtocol("getXcards");
        }

        public static Packet learn(int leaderCardId, int geniusId)
        {
            // The leader card id precedes the genius id.
            return Utility.MakeProtocol("learn", leaderCardId, geniusId);
        }

        public static Packet makeXcard(string name)
        {
            return Utility.MakeProtocol("makeXcard", name);
        }

        public static Packet updXcardMode(int leaderCardId, int mode)
        {
            return Utility.MakeProtocol("updXcardMode", leaderCardId, mode);
        }

        public static Packet resetXcard(int leaderCardId)
        {
            return Utility.MakeProtocol("resetXcard", leaderCardId);
        }

        public static Packet updXcardIcon(int leaderCardId, int iconId)
        {
            return Utility.MakeProtocol("updXcardIcon", leaderCardId, iconId);
        }

        public static Packet updXcardName(int leaderCardId, string name)
        {
            // The new name is passed raw after the leader card id.
            return Utility.MakeProtocol("updXcardName", leaderCardId, name);
        }

        public static Packet buyLevel()
        {
            return Utility.MakeProtocol("buyLevel");
        }

        public static Packet buySkillPoint(int num)
        {
            // The count is the only argument.
            return Utility.MakeProtocol("buySkillPoint", num);
        }

        public static Packet roomLoadSelf()
        {
            Loading.Begin(0.4f);
            return Utility.MakeProtocol("roomLoadSelf");
        }

        public static Packet roomLoadOpen()
        {
            Loading.Begin(0.4f);
            return Utility.MakeProtocol("roomLoadOpen");
        }

        public static Packet roomCreate(int reward, int pay, int startTm, string password, string title)
        {
            Loading.Begin(0.4f);
            // The order is reward, pay, startTm, password, title. Both strings are passed raw.
            return Utility.MakeProtocol("roomCreate", reward, pay, startTm, password, title);
        }

        public static Packet roomSignIn(int roomSn, string password)
        {
            Loading.Begin(0.4f);
            // The room serial precedes the password.
            return Utility.MakeProtocol("roomSignIn", roomSn, password);
        }

        public static Packet roomReady(int roomSn, int cardSetSn, int leaderCardId)
        {
            Loading.Begin(0.4f);
            // readyRoomSn is written when the packet is built, before any server reply. Nothing in
            // this method or in roomCancelReady resets it.
            MainContainer.readyRoomSn = roomSn;
            return Utility.MakeProtocol("roomReady", roomSn, cardSetSn, leaderCardId);
        }

        public static Packet roomCancelReady(int roomSn)
        {
            // Sends only the room serial and leaves MainContainer.readyRoomSn as it was.
            return Utility.MakeProtocol("roomCancelReady", roomSn);
        }

        public static Packet roomCancel(int roomSn)
        {
            return Utility.MakeProtocol("roomCancel", roomSn);
        }

        public static Packet roomLoadBySn(int roomSn)
        {
            return Utility.MakeProtocol("roomLoadBySn", roomSn);
        }

        /// <summary>
        /// The two-argument overload sends the command "register" with two positional strings. The
        /// three-argument overload below instead wraps JSON in "fstPacket"; C# picks between them
        /// by argument count.
        /// </summary>
        public static Packet register(string account, string password) {
            return Utility.MakeProtocol("register", account, password);
        }



        public static Packet Login(string account, string password, string token)
        {
            // The command name is lowercase "login". The account, password and token are passed
            // raw, in that order.
            return Utility.MakeProtocol("login", account, password, token);
        }

        public static Packet XYLogin(string uin, string session, string nickName,string sdkVersion, string deviceId, string channel, int vendor)
        {
            // The JSON is built by hand: every string field passes through EscapeJson, and Vendor
            // is written as an unquoted number. A nickName of Al"x becomes "Al\"x", and a null
            // field becomes "".
            string strPacket = string.Format("{{\"Action\":\"xylogin\",\"Account\":\"{0}\",\"Session\":\"{1}\",\"NickName\":\"{2}\",\"Version\":\"{3}\",\"Device\":\"{4}\",\"Channel\":\"{5}\",\"Vendor\":{6}}}",
                EscapeJson(uin), EscapeJson(session), EscapeJson(nickName), EscapeJson(sdkVersion), EscapeJson(deviceId), EscapeJson(channel), vendor);
            // The JSON is the single argument of "fstPacket"; its Action key names the operation,
            // which is how XYLogin and the three-argument register share one command.
            return Utility.MakeProtocol("fstPacket", strPacket);
        }

		public static Packet register(string account, string password, string code)
		{
            // Same layout as XYLogin, with Action set to register and three escaped strings.
            string strPacket = string.Format("{{\"Action\":\"register\",\"Account\":\"{0}\",\"Password\":\"{1}\",\"Code\":\"{2}\"}}",
					EscapeJson(account), EscapeJson(password), EscapeJson(code));
            return Utility.MakeProtocol("fstPacket", strPacket);            
		}

        /// <summary>
        /// Returns an empty string for null so string.Format never gets null. Only backslash and
        /// double quote are rewritten, backslash first: a"b becomes a\"b. If the quote were escaped
        /// first, the backslash it inserts would then be doubled, giving a\\"b, which ends the JSON
        /// string early.
        /// </summary>
        private static string EscapeJson(string value)
        {
            if (value == null)
                return string.Empty;
            return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

		public static Packet newVersion()
		{
			return Utility.MakeProtocol("newVersion");
		}

		// WorldBattle
		public static Packet mineLoadSelf()
		{
			return Utility.MakeProtocol("mineLoadSelf");
		}
		
		public static Packet mineLoadOther()
		{
			return Utility.MakeProtocol("mineLoadOther");
		}
		
		public static Packet mineAction(int country, int mode, int xcard, int set)
		{
			Loading.Begin(0.4f);
			// The order is country, mode, xcard, set.
			return Utility.MakeProtocol("mineAction", country, mode, xcard, set);
		}

		public static Packet mineQueryXcard()
		{
			Loading.Begin(0.4f);
			return Utility.MakeProtocol("mineQueryXcard");
		}

		public static Packet mineRape(int sn, int selfxcard)
		{
			// The mine serial precedes the player's own xcard.
			return Utility.MakeProtocol("mineRape", sn, selfxcard);
		}

		public static Packet mineReap(int sn)
		{
			Loading.Begin(0.4f);
			return Utility.MakeProtocol("mineReap", sn);
		}

		public static Packet mineLog()
		{
			return Utility.MakeProtocol("mineLog");
		}

		public static Packet mineDefReward(int mineLogSn)
		{
			return Utility.MakeProtocol("mineDefReward", mineLogSn);
		}

        public static Packet mineChangeCard(int minesn, int xcardsn, int cardsetsn) 
        {
            Loading.Begin(0.4f);
            // The order is mine serial, xcard serial, card set serial.
            return Utility.MakeProtocol("mineChangeCard", minesn, xcardsn, cardsetsn);
        }

        public static Packet mineSpeed(int minesn, int mode)
        {
            Loading.Begin(0.4f);
            // Sends one mine serial plus a mode, while mineSpeedAll below sends only the mode.
            return Utility.MakeProtocol("mineSpeed", minesn, mode);
        }

        public static Packet mineSpeedAll(int mode)
        {
            Loading.Begin(0.4f);
            return Utility.MakeProtocol("mineSpeedAll", mode);
        }

        public static Packet mineFinish(int minesn)
        {
            Loading.Begin(0.4f);
            return Utility.MakeProtocol("mineFinish", minesn);
        }

        public static Packet minePowerBuy()
        {
            Loading.Begin(0.4f);
            return Utility.MakeProtocol("minePowerBuy");
        }

        public static Packet mineLoad(int minesn)
        {
            return Utility.MakeProtocol("mineLoad", minesn);
        }
        
        public static Packet nomatch()
        {
            return Utility.MakeProtocol("nomatch");
        }

        public static Packet getOnlineGift()
        {
            return Utility.MakeProtocol("getOnlineGift");
        }


        public static Packet getOnlineGiftProp(int version)
        {
            // The version is the only argument.
            return Utility.MakeProtocol("getOnlineGiftProp", version);
        }


        public static Packet setBootcampStep(int value)
        {
            // The step value is sent unchanged.
            return Utility.MakeProtocol("setBootcampStep", value);
        }

        public static Packet changeShowCard(int[] cardList)
        {
            string json = JsonMapper.ToJson(cardList);
            // The command name "chgShowCard" differs from the method name. The array travels as
            // JSON text, so {1,2,3} becomes "[1,2,3]".
            return Utility.MakeProtocol("chgShowCard", json);
        }

        public static Packet buyShowCard()
        {   
            return Utility.MakeProtocol("buyShowCard");
        }

        public static Packet chgName(string value)
        {
            return Utility.MakeProtocol("chgName", value);
        }

        public static Packet queryOtherInfo(int pid)
        {
            // The command uses the abbreviated name "qryOtherInfo".
            return Utility.MakeProtocol("qryOtherInfo", pid);
        }

        public static Packet queryPlayersInfo(List<int> pidList)
        {
            Loading.Begin(0.4f);
            // The player ids go as one JSON array string under "qryPlayersInfo", after
            // Loading.Begin has already run.
            string json = JsonMapper.ToJson(pidList);
            return Utility.MakeProtocol("qryPlayersInfo", json);
        }

        public static Packet chgPhoto(int id)
        {
            return Utility.MakeProtocol("chgPhoto", id);
        }

        public static Packet buyPhoto(int id)
        {
            return Utility.MakeProtocol("buyPhoto", id);
        }

        public static Packet buyTrain(int country)
        {
            return Utility.MakeProtocol("buyTrain", country);
        }

        public static Packet getChargeReward(int rechargeId)
        {
            Loading.Begin(0.4f);
            // The recharge id is the only argument.
            return Utility.MakeProtocol("getChargeReward", rechargeId);
        }

        public static Packet makeCardChip(int cardId, int country)
        {
            // The card id precedes the country.
            return Utility.MakeProtocol("makeCardChip", cardId, country);
        }

        public static Packet makeCard(int country)
        {
            return Utility.MakeProtocol("makeCard", country);
        }

        public static Packet makeCardBuy()
        {
            return Utility.MakeProtocol("makeCardBuy");
        }
        public static Packet makeCardChange(int country)
        {
            return Utility.MakeProtocol("makeCardChange", country);
        }
        public static Packet buyLottery(int mode)
        {
            // The mode is the only argument.
            return Utility.MakeProtocol("buyLottery", mode);
        }
        public static Packet getTaskList()
        {
            return Utility.MakeProtocol("getTaskList");
        }
        public static Packet buyTask()
        {
            Loading.Begin(0.4f);
            // Buying tasks and claiming task rewards call Loading.Begin, while getTaskList does
            // not.
            return Utility.MakeProtocol("buyTask");
        }

        public static Packet getTaskReward(int questSn)
        {
            Loading.Begin(0.4f);
            return Utility.MakeProtocol("getTaskReward", questSn);
        }

        public static Packet getAllTaskReward()
        {
            Loading.Begin(0.4f);
            return Utility.MakeProtocol("getAllTaskReward");
        }

        public static Packet buyTaskOver()
        {
            Loading.Begin(0.4f);
            return Utility.MakeProtocol("buyTaskOver");
        }
        //------------------------------------群雄逐鹿------------------------------
        public static Packet roomSignIn2(int modeId,int xcard, int cardset)
        {
            Loading.Begin(0.4f);
            // Unlike roomSignIn, which takes a room serial and password, this sends modeId, xcard
            // and cardset.
            return Utility.MakeProtocol("roomSignIn2", modeId, xcard, cardset);
        }

        public static Packet roomLoadBySn2(int roomId)
        {
            // The room id is the only argument; roomCancel2 and the two reward and card-set
            // queries below also call Loading.Begin.
            return Utility.MakeProtocol("roomLoadBySn2", roomId);
        }

        public static Packet roomCancel2(int roomId)
        {
            Loading.Begin(0.4f);
            return Utility.MakeProtocol("roomCancel2", roomId);
        }

        public static Packet roomLoad2()
        {
            return Utility.MakeProtocol("roomLoad2");
        }
        public static Packet roomLoadSelf2()
        {
            return Utility.MakeProtocol("roomLoadSelf2");
        }

        public static Packet getRoomReward2(int roomId)
        {
            Loading.Begin(0.4f);
            return Utility.MakeProtocol("getRoomReward2", roomId);
        }

        public static Packet getCardSetByRoom2(int roomId)
        {
            Loading.Begin(0.4f);
            return Utility.MakeProtocol("getCardSetByRoom2", roomId);
        }

        public static Packet markFakeTask(int taskId)
        {
            // The task id is the only argument.
            return Utility.MakeProtocol("markFakeTask", taskId);
        }
        //---------------群雄逐鹿室----------------
        public static Packet roomInviteFriend(int pid, int mode)
        {
            // The pid precedes the mode.
            return Utility.MakeProtocol("roomInviteFriend", pid, mode);
        }

        public static Packet roomAckInvite(int result, int pid)
        {
            // The result goes before pid, the reverse of roomInviteFriend's pid-first order.
            return Utility.MakeProtocol("roomAckInvite", result, pid);
        }
        public static Packet roomYell(int mode)
        {
            return Utility.MakeProtocol("roomYell", mode);
        }
        //--------------------排行榜-----------------
        public static Packet getWorldBattleBroadCast()
        {
            return Utility.MakeProtocol("getWorldBattleBroadCast");
        }
        public static Packet loadRankContest()
        {
            Loading.Begin(0.4f);
            // Both the original and the "New" rank contest loads and gift claims call
            // Loading.Begin, while the self-rank queries below do not.
            return Utility.MakeProtocol("loadRankContest");
        }
        public static Packet loadRankContestNew()
        {
            Loading.Begin(0.4f);
            return Utility.MakeProtocol("loadRankContestNew");
        }
        public static Packet getRankGift()
        {
            Loading.Begin(0.4f);
            return Utility.MakeProtocol("getRankGift");
        }
        public static Packet getRankGiftNew()
        {
            Loading.Begin(0.4f);
            return Utility.MakeProtocol("getRankGiftNew");
        }
        public static Packet getSelfRankContest()
        {
            return Utility.MakeProtocol("getSelfRankContest");
        }
        public static Packet getSelfRankContestNew()
        {
            return Utility.MakeProtocol("getSelfRankContestNew");
        }
        public static Packet getVipDayGift()
        {
            return Utility.MakeProtocol("getVipDayGift");
        }
        public static Packet getVipLevelGift()
        {
            return Utility.MakeProtocol("getVipLevelGift");
        }
        public static Packet getSignInGift()
        {
            return Utility.MakeProtocol("getSignInGift");
        }
        public static Packet getMonthCardGift()
        {
            return Utility.MakeProtocol("getMonthCardGift");
        }
        public static Packet getStageReward(int stageRewardId)
        {
            // The stage reward id is the only argument.
            return Utility.MakeProtocol("getStageReward", stageRewardId);
        }

        public static Packet getContestGift()
        {
            return Utility.MakeProtocol("getContestGift");
        }

        public static Packet useCode(string textCode)
        {
            // The code text is passed raw.
            return Utility.MakeProtocol("useCode", textCode);
        }

        public static Packet applyKTPlayReward(string typeId,int value)
        {
            // The string typeId comes first, then the integer value.
            return Utility.MakeProtocol("applyKTPlayReward", typeId , value);
        }


        //--------------------商店-----------------
        public static Packet loadExtraTab()
        {
            return Utility.MakeProtocol("loadExtraTab");
        }

        public static Packet getGoods(int type)
        {
            Loading.Begin(0.4f);
            // getGoods and buyGoods call Loading.Begin; refreshGoods does not.
            return Utility.MakeProtocol("getGoods", type);
        }

        public static Packet buyGoods(int type, int gid)
        {
            Loading.Begin(0.4f);
            // The goods type precedes the goods id.
            return Utility.MakeProtocol("buyGoods", type, gid);
        }

        public static Packet refreshGoods()
        {
            return Utility.MakeProtocol("refreshGoods");
        }

        public static Packet buyCoin(int count)
        {
            // The count is the only argument.
            return Utility.MakeProtocol("buyCoin", count);
        }

        public static Packet appleBuy(string base64)
        {
            // The string is passed unchanged; nothing here encodes or checks it.
            return Utility.MakeProtocol("appleBuy", base64);
        }



        public static Packet untrueBuy(int id)
        {
            // The id is the only argument.
            return Utility.MakeProtocol("untrueBuy", id);
        }

        public static Packet training()
        {
            return Utility.MakeProtocol("training");
        }


        public static Packet fastTrain(int country, int level, int count)
        {
            Loading.Begin(0.4f);
            // The order is country, level, count, after Loading.Begin.
            return Utility.MakeProtocol("fastTrain", country, level, count);
        }
        
    }
}
