/*
 * Shows text entry id, filled with args, in the widget its configured Type picks: 1 is a confirm
 * box, 3 a hint, 4 a notify box; 2 and any other type show nothing.
 */
using UnityEngine;

public static class MessageBox
{
	public static void Create(int id, params object[] args)
	{
		var txtData = GameConfig.Prop.propText.Get(id);
		switch( txtData.Type )
		{
		case 1:
			ConfirmBox.Create(GameConfig.Prop.GetText(id, args), null, null, null, null);
			break;
		case 2:
			
			break;
		case 3:
			HintContainer.Create(GameConfig.Prop.GetText(id, args));
			break;
		case 4:
			NotifyBox.Create(GameConfig.Prop.GetText(id, args), null, null);
			break;
		default:
			break;
		}
	}
}
