// Stand-in for the game server: the start path (sign-in, register, log-in by token, clock,
// version, elite data, character creation, keep-alive). Replies are NetProtocol.Client handlers.
using System;
using GalaxyNet;
using LitJson;
using System.Collections.Generic;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        // Login.Result codes as onLoginFail sends them.
        public const int LoginFailCert = (int)Login.Result.FAILED_CERT;
        public const int LoginFailToken = (int)Login.Result.FAILED_TOKEN;
        public const int LoginFailFreeze = (int)Login.Result.FAILED_FREEZE;

        // register(int) codes LoaderMain knows: 1 account taken, -102 bad activation code.
        public const int RegisterTaken = 1;

        // createCharacter codes: 1 name taken.
        public const int CreateNameTaken = 1;

        // queryStatus: nothing running.
        public const int StatusIdle = 0;

        // First packet of a connection: a JSON {"Action":"xylogin"|"register", ...}.
        [Request("fstPacket")]
        private void FstPacket(Session s, Packet p)
        {
            Dictionary<string, object> req = JsonMapper.ToObject<Dictionary<string, object>>(p.ReadString());
            string action = Field(req, "Action");
            string account = Field(req, "Account");
            if (action == "register")
            {
                Register(s, account, Field(req, "Password"));
            }
            else if (action == "xylogin")
            {
                // Sign-in is accepted for any account the sign-in SDK hands over (any session).
                if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(Field(req, "Session")))
                {
                    s.Send("onLoginFail", LoginFailCert);
                    return;
                }
                LogIn(s, State.GetOrCreate(account));
            }
        }

        private static string Field(Dictionary<string, object> req, string key)
        {
            object v;
            return req != null && req.TryGetValue(key, out v) && v != null ? v.ToString() : string.Empty;
        }

        [Request("register")]
        private void RegisterRequest(Session s, Packet p)
        {
            string account = p.ReadString();
            string password = p.ReadString();
            Register(s, account, password);
        }

        private void Register(Session s, string account, string password)
        {
            if (string.IsNullOrEmpty(account) || State.Find(account) != null)
            {
                s.Send("register", RegisterTaken);
                return;
            }
            State.Create(account, password);
            s.Send("register", 0);
        }

        // login(account, password, token): a token from an earlier onLogin, or the password.
        [Request("login")]
        private void LoginRequest(Session s, Packet p)
        {
            string account = p.ReadString();
            string password = p.ReadString();
            string token = p.ReadString();
            Account a;
            if (!string.IsNullOrEmpty(token))
            {
                a = State.FindByToken(token);
                if (a == null || a.Name != account)
                {
                    s.Send("onLoginFail", LoginFailToken);
                    return;
                }
            }
            else
            {
                a = State.Find(account);
                if (a == null || a.Password != password)
                {
                    s.Send("onLoginFail", LoginFailCert);
                    return;
                }
            }
            LogIn(s, a);
        }

        // onLogin with the player's fields and a new token, then the player's status.
        private void LogIn(Session s, Account a)
        {
            if (a.Frozen)
            {
                s.Send("onLoginFail", LoginFailFreeze);
                return;
            }
            a.Token = Guid.NewGuid().ToString("N");
            a.Player["Token"] = a.Token;
            s.Account = a;
            ShopPlayerFields(a);
            s.Send("onLogin", a.Pid, JsonMapper.ToJson(a.Player));
            // 3: the player is in a fight (the client asks queryFightStatus and goes back into it)
            s.Send("queryStatus", a.Pid, Fights.ContainsKey(a) ? 3 : StatusIdle, 0);
        }

        [Request("getTime")]
        private void GetTime(Session s, Packet p)
        {
            s.Send("getTime", Pid(s), (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        }

        [Request("newVersion")]
        private void NewVersion(Session s, Packet p)
        {
            s.Send("newVersion", Pid(s), AnnouncedVersion);
        }

        // Elite stages the player has played (Handlers.Pve.cs keeps them).
        [Request("loadElite")]
        private void LoadElite(Session s, Packet p)
        {
            Dictionary<int, EliteRow> rows;
            List<string> played = new List<string>();
            if (s.Account != null && Elites.TryGetValue(s.Account, out rows))
            {
                foreach (EliteRow row in rows.Values) played.Add(EliteJson(row));
            }
            s.Send("loadElite", Pid(s), "[" + string.Join(",", played) + "]");
        }

        [Request("createCharacter")]
        private void CreateCharacter(Session s, Packet p)
        {
            string name = p.ReadString();
            int photo = p.ReadInt();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            Account holder = State.FindByPlayerName(name);
            if (holder != null && holder != a)
            {
                s.Send("createCharacter", a.Pid, CreateNameTaken, name, photo);
                return;
            }
            a.Player["Name"] = name;
            a.Player["Photo"] = photo;
            a.Player["Photos"] = string.Format("[{0}]", photo);
            // a new player stands at the first stage group's reward node (the client sets the same on the reply)
            a.Player["StageReward"] = 2;
            s.Send("createCharacter", a.Pid, 0, name, photo);
            // The new player's starter leader cards come with the character: the prologue's first
            // fight is led by the first of them (PlayerData.EnterFirstBattle).
            GetXcards(s, p);
        }

        [Request("Echo")]
        private void Echo(Session s, Packet p)
        {
            s.Send("Echo");
        }

        [Request("logClient")]
        private void LogClient(Session s, Packet p)
        {
            Log("client log: " + p.ReadString());
        }

        private static int Pid(Session s)
        {
            return s.Account == null ? 0 : s.Account.Pid;
        }
    }
}
