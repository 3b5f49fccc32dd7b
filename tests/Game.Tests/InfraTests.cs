using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalaxyUtility;
using GameConfig;
using Xunit;

// The rules of the game's own infrastructure classes that the jobs rest on: the server clock and
// the daily reset, the ingot check before a purchase, and the packet type of each protocol name.
[Collection("Lua")]
public class InfraTests
{
    public InfraTests()
    {
        LuaDataLoader.Load();
    }

    static int Stamp(int year, int month, int day, int hour, int minute)
    {
        return SysUtility.DateTimeToTimeStamp(new DateTime(year, month, day, hour, minute, 0, DateTimeKind.Local));
    }

    [Fact]
    public void ServerTimeFollowsTheServerClockNotThisMachine()
    {
        int server = Stamp(2024, 5, 10, 12, 0);
        GApplication.SyncTimeFromServer(server);

        Assert.InRange(GApplication.ServerTime, server, server + 2);
        Assert.Equal(new DateTime(2024, 5, 10, 12, 0, 0), GApplication.ServerDateTime.AddSeconds(-GApplication.ServerDateTime.Second));
    }

    [Fact]
    public void DaysChangeAtTheDayStartHourOfCron16()
    {
        int dayStart = int.Parse(Prop.propCron.Get(DefineValue.Cron_SetDayStart).Hour);

        // An hour after today's day start: a gift taken after it is today's, one taken before is not.
        GApplication.SyncTimeFromServer(Stamp(2024, 5, 10, dayStart + 1, 0));
        PlayerData.VipGiftTm = Stamp(2024, 5, 10, dayStart, 1);
        Assert.True(PlayerData.IsTodayVipSigned());
        PlayerData.VipGiftTm = Stamp(2024, 5, 10, dayStart - 1, 59);
        Assert.False(PlayerData.IsTodayVipSigned());

        // Just before the day start it is still the day before.
        GApplication.SyncTimeFromServer(Stamp(2024, 5, 10, dayStart - 1, 50));
        PlayerData.VipGiftTm = Stamp(2024, 5, 9, dayStart + 1, 0);
        Assert.True(PlayerData.IsTodayVipSigned());

        // Sign-in days: the next day counts on, a missed day starts again at 1.
        PlayerData.SignInNum = 3;
        PlayerData.SignInTm = Stamp(2024, 5, 8, dayStart + 1, 0);
        Assert.Equal(4, PlayerData.TodaySigninCount());
        PlayerData.SignInTm = Stamp(2024, 5, 7, dayStart + 1, 0);
        Assert.Equal(1, PlayerData.TodaySigninCount());
    }

    [Fact]
    public void CheckIngotPassesOnlyWhenThePlayerHasTheCost()
    {
        PlayerData.Ingot = 50;
        Assert.True(PlayerData.CheckIngot(50));
        Assert.False(PlayerData.CheckIngot(51));
    }

    [Fact]
    public void EveryRequestAndReplyNameHasItsOwnPacketType()
    {
        IEnumerable<string> names = typeof(NetProtocol.Server).GetMethods(BindingFlags.Public | BindingFlags.Static)
            .Concat(typeof(NetProtocol.Client).GetMethods(BindingFlags.Public | BindingFlags.Static))
            .Select(m => m.Name).Distinct();
        var clashes = names.GroupBy(StrUtility.HashString).Where(g => g.Count() > 1).Select(g => string.Join("/", g));
        Assert.Empty(clashes);
        Assert.True(names.Count() > 300);

        // The reply dispatch finds each handler by the type of its name.
        NetProtocol.Utility.GenerateClientProtocol();
        foreach (MethodInfo handler in typeof(NetProtocol.Client).GetMethods(BindingFlags.Public | BindingFlags.Static))
        {
            Assert.Equal(handler.Name, NetProtocol.Utility.translatePacketType(StrUtility.HashString(handler.Name)));
        }
    }

    [Fact]
    public void PacketTypeIsTheHashOfTheGameDefineValueNames()
    {
        int checkedNames = 0;
        foreach (FieldInfo field in typeof(DefineValue).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            if (field.IsLiteral && field.FieldType == typeof(int) && (int)field.GetValue(null) >= 10000000)
            {
                Assert.Equal((int)field.GetValue(null), StrUtility.HashString(field.Name));
                ++checkedNames;
            }
        }
        Assert.True(checkedNames > 100);
    }
}
