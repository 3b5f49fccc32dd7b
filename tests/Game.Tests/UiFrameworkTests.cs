using System.Linq;
using GameConfig;
using UnityEngine;
using Xunit;

// The UI framework the jobs rest on, through the screens that use it: a shortcut list filled from
// the server's data and found by its marks, an expend box that runs its delegate only on commit,
// and an input box that hands the typed text to its screen.
[Collection("Lua")]
public class UiFrameworkTests
{
    public UiFrameworkTests()
    {
        EngineHost.Reset();
        LuaDataLoader.Load();
    }

    static string[] Hints()
    {
        return Object.FindObjectsOfType<HintNode>()
            .Select(node => node.transform.Find("Label").GetComponent<UILabel>().text).ToArray();
    }

    [Fact]
    public void RankListMakesOneRowPerRankFoundByItsMark()
    {
        PlayerData.Pid = 502;
        RankContestMgr.Instance.LoadAll(
            "[{\"Pid\":501,\"Rank\":2,\"Name\":\"Bo\",\"ContestLevel\":4},{\"Pid\":502,\"Rank\":3,\"Name\":\"Cy\",\"ContestLevel\":3}," +
            "{\"Pid\":500,\"Rank\":1,\"Name\":\"Al\",\"ContestLevel\":5}]");

        RankListContainer.Instance.UpdateView();
        EngineHost.RunFor(2f);

        UIShortcutContainerRankList list = Object.FindObjectOfType<UIShortcutContainerRankList>();
        Assert.Equal(3, list.ShortcutList.Count);
        UIShortcutRankListInfo second = list.GetShortcutByMark(2);
        Assert.Equal(501, second.Pid);
        Assert.Equal("Bo", second.transform.Find("Name").GetComponent<UILabel>().text);
        Assert.Equal(500, list.GetShortcutByMark(1).Pid);
        Assert.Same(second, UIShortcutRankListInfo.GetItemByPid(501));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ExpendBoxRunsTheCommitOnlyWhenCommitted()
    {
        PlayerData.Coin = 0;
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Profitter/Goods_Make_Card_Item");
        GoodsMakeCardItem goods = NGUITools.AddChild(NGUIHelper.GetTopRoot().gameObject, prefab).GetComponent<GoodsMakeCardItem>();
        EngineHost.Frame();

        // Cancel: the box goes, the change is not asked for.
        UICamera.Click(goods.BtnChange.gameObject);
        ExpendBox box = Object.FindObjectOfType<ExpendBox>();
        Assert.Equal(Prop.GetText(13407), box.transform.Find("MainContainer/Message").GetComponent<UILabel>().text.Replace("[40280E]", "").Replace("[-]", ""));
        UICamera.Click(box.transform.Find("MainContainer/BtnCancel").gameObject);
        EngineHost.RunFor(1f);
        Assert.True(box == null);
        Assert.Empty(Hints());

        // Commit: the change runs (and finds the player short of coins).
        UICamera.Click(goods.BtnChange.gameObject);
        box = Object.FindObjectOfType<ExpendBox>();
        UICamera.Click(box.transform.Find("MainContainer/BtnCommit").gameObject);
        EngineHost.RunFor(1f);
        Assert.Equal(new[] { Prop.GetText(10008) }, Hints());

        // The hint goes away after its time.
        EngineHost.RunFor(3f);
        Assert.Empty(Hints());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void InputBoxHandsTheTypedCodeToTheRecruitScreen()
    {
        PlayerData.Recruiter = 0;
        RecruitMain recruit = RecruitMain.Instance;
        EngineHost.Frame();

        UICamera.Click(recruit.btnRecruit.gameObject);
        InputBox box = Object.FindObjectOfType<InputBox>();
        UICamera.Type(box.Input.gameObject, "ABCDEFGH");
        UICamera.Click(box.transform.Find("MainContainer/BtnCommit").gameObject);
        EngineHost.Frame();

        Assert.Equal(new[] { Prop.GetText(14204, 6) }, Hints());
        Assert.Empty(EngineHost.Errors);
    }
}
