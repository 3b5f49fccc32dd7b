// Stand-in for the game server's database: accounts and their players, in memory.
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
    public class Account
    {
        public string Name;          // sign-in account (uin)
        public string Password = string.Empty;
        public string Token = string.Empty;
        public bool Frozen;

        // The player's fields by PlayerData property name, sent in onLogin.
        public readonly Dictionary<string, object> Player = new Dictionary<string, object>();

        public int Pid { get { return Int("Pid"); } }

        public int Int(string field)
        {
            object v;
            return Player.TryGetValue(field, out v) ? Convert.ToInt32(v) : 0;
        }

        public string Str(string field)
        {
            object v;
            return Player.TryGetValue(field, out v) ? Convert.ToString(v) : string.Empty;
        }
    }

    public class ServerState
    {
        // A new player's purse and level (no table names them).
        public const int StartLevel = 1;
        public const int StartCoin = 1000;
        public const int StartIngot = 100;

        // The contest month (yyyyMM) that a player's ContestGiftTm holds and getContestGift compares.
        public static int ThisMonth()
        {
            return int.Parse(DateTime.Now.ToString("yyyyMM"));
        }

        private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        private int nextPid = 100001;

        public IEnumerable<Account> All { get { return accounts.Values; } }

        public Account Find(string name)
        {
            Account a;
            return accounts.TryGetValue(name ?? string.Empty, out a) ? a : null;
        }

        public Account FindByToken(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return null;
            }
            foreach (Account a in accounts.Values)
            {
                if (a.Token == token)
                {
                    return a;
                }
            }
            return null;
        }

        public Account FindByPlayerName(string playerName)
        {
            foreach (Account a in accounts.Values)
            {
                if (a.Str("Name") == playerName)
                {
                    return a;
                }
            }
            return null;
        }

        public Account Create(string name, string password = "")
        {
            Account a = new Account { Name = name, Password = password ?? string.Empty };
            a.Player["Pid"] = nextPid++;
            a.Player["Name"] = string.Empty;
            a.Player["Photo"] = 0;
            a.Player["Photos"] = "[]";
            a.Player["Level"] = StartLevel;
            a.Player["Exp"] = 0;
            a.Player["Coin"] = StartCoin;
            a.Player["Ingot"] = StartIngot;
            a.Player["Stage"] = 0;
            // the elite stages count from 1000 (the next is the first elite boss), the first elite reward node
            a.Player["EliteStage"] = GameConfig.DefineValue.EliteStageOffset;
            a.Player["EliteStageReward"] = 31;
            a.Player["BootcampStep"] = 0;
            // the contest month it begins in: its month gift is offered from the next
            a.Player["ContestGiftTm"] = ThisMonth();
            a.Player["CreateTime"] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            accounts[name] = a;
            return a;
        }

        public Account GetOrCreate(string name)
        {
            return Find(name) ?? Create(name);
        }

        public void Freeze(string name, bool frozen = true)
        {
            GetOrCreate(name).Frozen = frozen;
        }
    }
}
