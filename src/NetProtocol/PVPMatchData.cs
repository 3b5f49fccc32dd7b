/*
 * Plain data holders, and FriendMatchData adds one field to the PVP match data.
 */
namespace NetProtocol
{
	public class PVPMatchData
	{
		public PVPMatchData ()
		{
		}
		public int sn { get; set; }
		public int xcard { get; set; }
	}
	public class FriendMatchData : PVPMatchData
	{
		public FriendMatchData ()
		{
		}
		public int bid { get; set; }
	}
}
