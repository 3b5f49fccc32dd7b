using UnityEngine;
using FootBallAppGame;

/// <summary>
/// 我的比赛表
/// </summary>
public class UIShortcutContainerOwnLeagueRoom : UIShortcutContainerLeagueRoom
{

}
