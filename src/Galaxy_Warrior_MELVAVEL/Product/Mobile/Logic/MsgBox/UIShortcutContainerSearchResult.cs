/*
 * Handles a click on a league room search result by requesting the room and its players' info from
 * the server. Shortcuts of other types are ignored.
 */
using System;
using System.Collections.Generic;

public class UIShortcutContainerSearchResult : UIShortcutContainer
{
	public override void OnClickShortcut(UIShortcut shortcut)
	{
		if (shortcut is UIShortcutLeagueRoom)
		{
			UIShortcutLeagueRoom uIShortcutLeagueRoom = (UIShortcutLeagueRoom)shortcut;
			int sn = uIShortcutLeagueRoom.Sn;
			LeagueRoom roomBySn = LeagueRoomMgr.Instance.GetRoomBySn(sn);
			if (roomBySn == null)
			{
				return;
			}
			// A room that can still be signed into shows hint 11714, and nothing is requested.
			if (roomBySn.CanSignin())
			{
				HintContainer.Create(GameConfig.Prop.GetText(11714, new object[0]));
				return;
			}
			List<int> pidList = roomBySn.PidList;
			List<int> list = new List<int>();
			// Non-positive ids are skipped and duplicates removed; if no ids are left, no request
			// is sent.
			foreach (int current in pidList)
			{
				if (current > 0 && !list.Contains(current))
				{
					list.Add(current);
				}
			}
			if (list.Count > 0)
			{
				Server.Send(NetProtocol.Server.roomLoadBySn(sn));
				Server.Send(NetProtocol.Server.queryPlayersInfo(list));
			}
		}
	}
}
