// Stand-in for the game server: the tutorial area. The client reports the guided step it reached
// (BootcampStep.OnFinish at pause points and at a chain's last step); the server keeps it in the
// player data, which the next log-in returns (PlayerData.BootcampStep, read by BootcampStepMgr.Init).
using GalaxyNet;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        // No reply: the client has already set PlayerData.BootcampStep itself.
        [Request("setBootcampStep")]
        private void SetBootcampStep(Session s, Packet p)
        {
            int step = p.ReadInt();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            a.Player["BootcampStep"] = step;
        }
    }
}
