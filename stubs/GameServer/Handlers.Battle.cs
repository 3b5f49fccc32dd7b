// Stand-in for the game server: the PVE fights (solo, and the first fight solo(-1, ...)), resolved by
// a plain rule over the cards' table values and pushed round by round with the client's battle
// handlers (NetProtocol.Client.enterBattle, FightStart, getCard, roundStart, waitPut, handToDesk,
// attack, setHp, deskToOff, waitRound, accomplete ...); putCard, swapCard, dropCard, waitRound and
// quitBattle are the player's moves in that fight.
//
// The rule: each side deals its card set's cards in order, 4 to start and 1 a round. A side puts an
// army card as its hero (slot 2) and may add an equipment (slot 3) or a strategy (slot 4). When both
// sides have a hero the heroes strike each other: damage = attack - the other's defence (at least 1),
// attack and defence being the hero's plus its equipment's. A hero at 0 hp leaves the desk with its
// cards. A side with no army card left (desk, hand, deck) loses; after MaxRounds the side with more
// hp left on its hero wins (a judged draw, reason 4).
using System;
using System.Collections.Generic;
using GalaxyNet;
using GameConfig;
using LitJson;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        public const int SoloMode = DefineValue.BattleModePVE;
        // the stage's side (no player has this pid; 0 would mean "nobody" in attack)
        public const int NpcPid = 1;
        public const int FirstHand = 4;
        // the hand's slots (BattleCardHandPanel and BattleOppCardHandPanel lay out four cards)
        public const int MaxHand = DefineValue.MaxBattleHandCard;
        public const int MaxRounds = 20;
        // accomplete statuses
        public const int FightWon = 1;
        public const int FightLost = -1;
        // accompleteReason: judged by the troops (hp) left
        public const int ReasonHps = 4;

        public class FightSide
        {
            public int Pid;
            public PlayerInfo Info;
            public List<int> Deck = new List<int>();
            public List<int> Hand = new List<int>();
            public int[] Desk = new int[5];   // by slot: 1 support, 2 hero, 3 equipment, 4 strategy
            public int Hp;                    // the hero's hp left

            public int Draw()
            {
                if (Deck.Count == 0)
                {
                    return 0;
                }
                int card = Deck[0];
                Deck.RemoveAt(0);
                Hand.Add(card);
                return card;
            }

            public bool HasArmy()
            {
                if (Desk[2] != 0)
                {
                    return true;
                }
                foreach (int c in Hand)
                {
                    if (IsArmy(c)) return true;
                }
                foreach (int c in Deck)
                {
                    if (IsArmy(c)) return true;
                }
                return false;
            }

            public int Attack()
            {
                return Value(Desk[2], d => d.Atk) + Value(Desk[3], d => d.Atk) + Value(Desk[1], d => d.Atk);
            }

            public int Defence()
            {
                return Value(Desk[2], d => d.Def) + Value(Desk[3], d => d.Def);
            }
        }

        public class SoloFight
        {
            public Account Account;
            public int Stage;
            public FightSide Own = new FightSide();
            public FightSide Opp = new FightSide();
            public int Round;
            public int Step;
            public bool Swapped;
            public bool WaitDrop;
            public bool WaitPut;
            public bool WaitRound;
            public bool Over;
            public int Stars;           // the stars the fight earned (a won drill or elite stage)
        }

        // the stars of a won fight: 3 for a win within a third of the rounds a fight may last, 2 within two thirds, else 1
        static int WinStars(SoloFight f)
        {
            return f.Round <= MaxRounds / 3 ? 3 : f.Round <= MaxRounds * 2 / 3 ? 2 : 1;
        }

        // The fight each account is in.
        public readonly Dictionary<Account, SoloFight> Fights = new Dictionary<Account, SoloFight>();

        // The cards of a player's card set; a card-set store fills them in (null: none known).
        partial void FindCardSet(Account account, int cardSetSn, ref int[] cards);

        static CardData CardOf(int id)
        {
            return Prop.propCard.Get(id);
        }

        static bool IsArmy(int id)
        {
            CardData d = CardOf(id);
            return d != null && d.Args.Ctype == 1;
        }

        static int Value(int id, Func<CardDataArgs, int> get)
        {
            CardData d = id == 0 ? null : CardOf(id);
            return d == null ? 0 : get(d.Args);
        }

        static void EnsureTables()
        {
            if (Prop.propCard == null || Prop.propCard.Get(101) == null)
            {
                LuaDataLoader.Load();
            }
        }

        // solo(cardSetSn, stage, leaderCard): -1 (or a help grade) is the fight with the stage's own set.
        [Request("solo")]
        private void SoloRequest(Session s, Packet p)
        {
            int cardSetSn = p.ReadInt();
            int stageId = p.ReadInt();
            int leaderCard = p.ReadInt();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            EnsureTables();
            StageData stage = Prop.propStage.Get(stageId);
            if (stage == null || (stage.IsElite() && (a.Int("ElitePoint") < 1 || EliteOf(a, stageId).Num >= DefineValue.MaxEliteNum)))
            {
                return;
            }

            int[] ownCards = null;
            if (cardSetSn > 0)
            {
                FindCardSet(a, cardSetSn, ref ownCards);
                SignedInWith(s, cardSetSn, leaderCard);
            }
            // the set fought: the player's own (its name and country), else the stage's
            CardSetRow ownSet = ownCards != null ? OwnSet(a, cardSetSn) : null;
            if (ownCards == null)
            {
                ownCards = Prop.propCardSet.Get(stage.Plyfirst).Cards;
            }
            CardSetData oppSet = Prop.propCardSet.Get(stage.First);

            SoloFight f = new SoloFight { Account = a, Stage = stageId };
            f.Own.Pid = a.Pid;
            f.Own.Deck.AddRange(ownCards);
            f.Own.Info = new PlayerInfo {
                Pid = a.Pid, Name = a.Str("Name"), Photo = a.Int("Photo"), Level = a.Int("Level"),
                CardSetName = ownSet != null ? ownSet.Name : Prop.propCardSet.Get(stage.Plyfirst).Name,
                CardSetCountry = ownSet != null ? ownSet.Country : Prop.propCardSet.Get(stage.Plyfirst).Country, CardSetCost = Cost(ownCards), CardSetSn = cardSetSn
            };
            f.Opp.Pid = NpcPid;
            f.Opp.Deck.AddRange(oppSet.Cards);
            f.Opp.Info = new PlayerInfo {
                Pid = NpcPid, Name = stage.Name, Photo = 1, Level = a.Int("Level"),
                CardSetName = oppSet.Name, CardSetCountry = oppSet.Country, CardSetCost = Cost(oppSet.Cards)
            };
            Fights[a] = f;

            s.Send("enterBattle", a.Pid, f.Opp.Pid, SoloMode, stageId);
            s.Send("playerInfo", a.Pid, InfoJson(f.Own.Info));
            s.Send("enemyInfo", a.Pid, InfoJson(f.Opp.Info));
            s.Send("FightStart", a.Pid, f.Own.Deck.Count, f.Opp.Deck.Count);
            for (int i = 0; i < FirstHand; ++i)
            {
                DrawCard(s, f, f.Own);
                DrawCard(s, f, f.Opp);
            }
            s.Send("waitSwap", a.Pid);
        }

        // the fields of a PlayerInfo the server knows (its other properties are the client's views)
        static string InfoJson(PlayerInfo info)
        {
            return JsonMapper.ToJson(new Dictionary<string, object> {
                { "Pid", info.Pid }, { "Name", info.Name }, { "Photo", info.Photo }, { "Level", info.Level },
                { "CardSetName", info.CardSetName }, { "CardSetCountry", info.CardSetCountry },
                { "CardSetCost", info.CardSetCost }, { "CardSetSn", info.CardSetSn },
            });
        }

        static int Cost(IEnumerable<int> cards)
        {
            int cost = 0;
            foreach (int c in cards)
            {
                cost += Value(c, d => d.Cost);
            }
            return cost;
        }

        void DrawCard(Session s, SoloFight f, FightSide side)
        {
            int card = side.Draw();
            if (card != 0)
            {
                s.Send("getCard", side.Pid, card);
            }
        }

        SoloFight FightOf(Session s)
        {
            SoloFight f;
            if (s.Account == null || !Fights.TryGetValue(s.Account, out f) || f.Over)
            {
                return null;
            }
            return f;
        }

        // swapCard(c1..c4): those hand cards go under the deck and as many are dealt; then round 1.
        [Request("swapCard")]
        private void SwapCardRequest(Session s, Packet p)
        {
            int[] cards = { p.ReadInt(), p.ReadInt(), p.ReadInt(), p.ReadInt() };
            SoloFight f = FightOf(s);
            if (f == null || f.Swapped)
            {
                return;
            }
            f.Swapped = true;
            // the n-th card swapped costs the n-th swapCardCoin of propAnyTime, as the client reads the table
            int price = 0, n = 0;
            foreach (int c in cards)
            {
                if (c != 0 && f.Own.Hand.Contains(c))
                {
                    price += DefineValue.SwapCardCountPrice[n++];
                }
            }
            if (price > f.Account.Int("Coin"))
            {
                cards = new int[4];
                price = 0;
            }
            AddValue(s, f.Account, "Coin", -price);
            int swapped = 0;
            foreach (int c in cards)
            {
                if (c != 0 && f.Own.Hand.Remove(c))
                {
                    f.Own.Deck.Add(c);
                    s.Send("handToRemain", f.Own.Pid, c);
                    ++swapped;
                }
            }
            for (int i = 0; i < swapped; ++i)
            {
                DrawCard(s, f, f.Own);
            }
            StartRound(s, f);
        }

        void StartRound(Session s, SoloFight f)
        {
            f.Round++;
            s.Send("roundStart", f.Own.Pid, f.Round, f.Own.Deck.Count, f.Opp.Deck.Count);
            if (f.Round == 1)
            {
                WaitPut(s, f);
                return;
            }
            // a full hand: the stage's side drops its first card, the player drops one first
            if (f.Opp.Hand.Count >= MaxHand && f.Opp.Deck.Count > 0)
            {
                int c = f.Opp.Hand[0];
                f.Opp.Hand.RemoveAt(0);
                s.Send("handToOff", f.Opp.Pid, c);
            }
            DrawCard(s, f, f.Opp);
            if (f.Own.Hand.Count >= MaxHand && f.Own.Deck.Count > 0)
            {
                f.WaitDrop = true;
                s.Send("waitDrop", f.Own.Pid, 0, 0, 0, 0, 1, string.Empty);
                return;
            }
            DrawCard(s, f, f.Own);
            WaitPut(s, f);
        }

        void WaitPut(Session s, SoloFight f)
        {
            f.WaitPut = true;
            s.Send("waitPut", f.Own.Pid, (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            // the stage's side has chosen at once
            s.Send("waitPutOther", f.Own.Pid);
        }

        [Request("dropCard")]
        private void DropCardRequest(Session s, Packet p)
        {
            int card = p.ReadInt();
            SoloFight f = FightOf(s);
            if (f == null || !f.WaitDrop)
            {
                return;
            }
            if (card == 0 || !f.Own.Hand.Contains(card))
            {
                // a forced drop takes the first card
                card = f.Own.Hand[0];
            }
            f.Own.Hand.Remove(card);
            f.WaitDrop = false;
            s.Send("handToOff", f.Own.Pid, card);
            DrawCard(s, f, f.Own);
            WaitPut(s, f);
        }

        // putCard(support, hero, equipment, strategy): the player's cards of the round (0: none).
        [Request("putCard")]
        private void PutCardRequest(Session s, Packet p)
        {
            int[] put = { 0, p.ReadInt(), p.ReadInt(), p.ReadInt(), p.ReadInt() };
            SoloFight f = FightOf(s);
            if (f == null || !f.WaitPut)
            {
                return;
            }
            f.WaitPut = false;
            for (int slot = 1; slot <= 4; ++slot)
            {
                PutCard(s, f, f.Own, slot, put[slot]);
            }
            OppPut(s, f);
            Fight(s, f);
            f.WaitRound = true;
            s.Send("waitRound", f.Own.Pid);
        }

        // a card goes from the hand to an empty slot that takes it
        void PutCard(Session s, SoloFight f, FightSide side, int slot, int card)
        {
            if (card == 0 || side.Desk[slot] != 0 || !side.Hand.Contains(card))
            {
                return;
            }
            CardData d = CardOf(card);
            int cardSlot = d.GetBattleSlot();
            bool fits = cardSlot == slot || (slot == 1 && d.Args.Ctype == 1 && side.Desk[2] != 0);
            if (!fits || (slot != 2 && side.Desk[2] == 0 && slot != 4))
            {
                return;
            }
            side.Hand.Remove(card);
            side.Desk[slot] = card;
            if (slot == 2)
            {
                side.Hp = d.Args.Hp;
            }
            s.Send("handToDesk", side.Pid, slot, card);
        }

        // the stage's side: a hero when it has none, then an equipment
        void OppPut(Session s, SoloFight f)
        {
            FightSide opp = f.Opp;
            if (opp.Desk[2] == 0)
            {
                int hero = opp.Hand.Find(IsArmy);
                PutCard(s, f, opp, 2, hero);
            }
            if (opp.Desk[2] != 0 && opp.Desk[3] == 0)
            {
                int equip = opp.Hand.Find(c => CardOf(c).Args.Ctype == 3);
                PutCard(s, f, opp, 3, equip);
            }
        }

        void Fight(Session s, SoloFight f)
        {
            FightSide own = f.Own;
            FightSide opp = f.Opp;
            if (own.Desk[2] != 0 && opp.Desk[2] != 0)
            {
                int toOpp = Math.Max(1, own.Attack() - opp.Defence());
                int toOwn = Math.Max(1, opp.Attack() - own.Defence());
                opp.Hp = Math.Max(0, opp.Hp - toOpp);
                own.Hp = Math.Max(0, own.Hp - toOwn);
                s.Send("attack", own.Pid, ++f.Step, own.Pid, opp.Pid);
                s.Send("setHp", own.Pid, own.Hp);
                s.Send("setHp", opp.Pid, opp.Hp);
            }
            ClearDesk(s, own);
            ClearDesk(s, opp);
        }

        // strategies last one round; a dead hero leaves with its cards
        void ClearDesk(Session s, FightSide side)
        {
            if (side.Desk[4] != 0)
            {
                side.Desk[4] = 0;
                s.Send("deskToOff", side.Pid, 4);
            }
            if (side.Desk[2] != 0 && side.Hp <= 0)
            {
                foreach (int slot in new[] { 2, 1, 3 })
                {
                    if (side.Desk[slot] != 0)
                    {
                        side.Desk[slot] = 0;
                        s.Send("deskToOff", side.Pid, slot);
                    }
                }
            }
        }

        // the client has played the round: the next one, or the end
        [Request("waitRound")]
        private void WaitRoundRequest(Session s, Packet p)
        {
            SoloFight f = FightOf(s);
            if (f == null || !f.WaitRound)
            {
                return;
            }
            f.WaitRound = false;
            bool ownArmy = f.Own.HasArmy();
            bool oppArmy = f.Opp.HasArmy();
            if (ownArmy && oppArmy && f.Round < MaxRounds)
            {
                StartRound(s, f);
                return;
            }
            int own;
            if (ownArmy != oppArmy)
            {
                own = ownArmy ? FightWon : FightLost;
            }
            else
            {
                own = f.Own.Hp > f.Opp.Hp ? FightWon : FightLost;
                string judged = JsonMapper.ToJson(new[] {
                    new AccompleteReasonData { pid = f.Own.Pid, level = f.Own.Info.Level, cost = f.Own.Info.CardSetCost, hps = f.Own.Hp },
                    new AccompleteReasonData { pid = f.Opp.Pid, level = f.Opp.Info.Level, cost = f.Opp.Info.CardSetCost, hps = f.Opp.Hp },
                });
                s.Send("accompleteReason", f.Own.Pid, ReasonHps, judged);
            }
            EndFight(s, f, own);
        }

        // giving up loses the fight
        [Request("quitBattle")]
        private void QuitBattleRequest(Session s, Packet p)
        {
            int msgId = p.ReadInt();
            SoloFight f = FightOf(s);
            if (f == null)
            {
                return;
            }
            s.Send("quitBattle", f.Own.Pid, msgId);
            EndFight(s, f, FightLost);
        }

        // a player back after a lost connection: his fight as it stands, then what it waits for
        [Request("queryFightStatus")]
        private void QueryFightStatusRequest(Session s, Packet p)
        {
            SoloFight f = FightOf(s);
            if (f == null)
            {
                return;
            }
            Dictionary<string, object> status = new Dictionary<string, object> {
                { "Mode", SoloMode }, { "Field", f.Stage }, { "Round", f.Round },
                { "OwnInfo", JsonMapper.ToObject<Dictionary<string, object>>(InfoJson(f.Own.Info)) },
                { "OppInfo", JsonMapper.ToObject<Dictionary<string, object>>(InfoJson(f.Opp.Info)) },
                { "Own", SideStatus(f.Own) }, { "Opp", SideStatus(f.Opp) },
            };
            s.Send("ackFightStatus", f.Own.Pid, JsonMapper.ToJson(status));
            if (!f.Swapped)
            {
                s.Send("waitSwap", f.Own.Pid);
            }
            else if (f.WaitDrop)
            {
                s.Send("waitDrop", f.Own.Pid, 0, 0, 0, 0, 1, string.Empty);
            }
            else if (f.WaitPut)
            {
                WaitPut(s, f);
            }
            else if (f.WaitRound)
            {
                s.Send("waitRound", f.Own.Pid);
            }
        }

        static Dictionary<string, object> SideStatus(FightSide side)
        {
            return new Dictionary<string, object> {
                { "Pid", side.Pid }, { "Hand", side.Hand.ToArray() },
                { "Desk", new[] { side.Desk[1], side.Desk[2], side.Desk[3], side.Desk[4] } },
                { "Remain", side.Deck.Count }, { "Hp", side.Hp }, { "ExtraAtk", 0 }, { "ExtraDef", 0 },
            };
        }

        // talk to the stage's side: nobody answers
        [Request("talk")]
        private void TalkRequest(Session s, Packet p)
        {
        }

        void EndFight(Session s, SoloFight f, int ownStatus)
        {
            f.Over = true;
            Fights.Remove(f.Account);
            xcardRowsOwed.Add(s);
            Account a = f.Account;
            MineFightOver(s, f, ownStatus);
            ModesFightOver(s, f, ownStatus);
            // an elite stage's fight, won or lost, counts for the tasks of the stages (propTask mode 0)
            if (f.Stage > 0 && Prop.propStage.Get(f.Stage).IsElite())
            {
                CountTask(a, SoloMode, f.Own.Info.CardSetCountry);
                EliteFightOver(s, f, ownStatus);
            }
            if (ownStatus == FightWon && f.Stage > 0)
            {
                StageData stage = Prop.propStage.Get(f.Stage);
                // an elite stage's win raises the elite stage (valEliteStage), a normal one's the stage
                string field = stage.IsElite() ? "EliteStage" : "Stage";
                bool first = f.Stage > a.Int(field);
                StageDataReward reward = first ? stage.Reward : stage.Reward2;
                SetModeValue(s, a, field, Math.Max(f.Stage, a.Int(field)));
                if (reward != null)
                {
                    AddValue(s, a, "Coin", reward.Coin);
                    AddValue(s, a, "Exp", reward.Exp);
                    AddValue(s, a, "Ingot", reward.Ingot);
                }
            }
            s.Send("accomplete", a.Pid, f.Own.Pid, ownStatus, f.Opp.Pid, -ownStatus, f.Stars);
        }

        void AddValue(Session s, Account a, string field, int add)
        {
            if (add == 0)
            {
                return;
            }
            int value = a.Int(field) + add;
            SetValue(s, a, field, value);
            FieldAche(a, field);
            // the exp raises the level to the last propLevel row whose exp it reaches (valLevel)
            int level = a.Int("Level");
            while (field == "Exp" && Prop.propLevel.Get(level + 1) != null && Prop.propLevel.Get(level + 1).Exp <= value)
            {
                ++level;
            }
            AddValue(s, a, "Level", level - a.Int("Level"));
        }
    }
}
