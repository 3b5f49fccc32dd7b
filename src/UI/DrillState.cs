namespace GameConfig
{
    // Which panel of the drill screen is open (DrillMain.drillState, which starts at 0).
    public enum DrillState
    {
        CHOOSE_PANEL_CLOSE = 0,
        CHOOSE_PANEL_OPEN = 1,
        PRE_PARE_PANEL_OPEN = 2,
    }
}
