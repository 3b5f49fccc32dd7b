// (In GalaxyUtility, the namespace its user imports: a global BootcampData would hide the
// config row GameConfig.BootcampData from the files that import GameConfig.)
namespace GalaxyUtility
{
    public static class BootcampData
    {
        // Tutorial blocks (DefineValue.BOOTCAMP_*) of the general activity panel.
        public enum StepType
        {
            UnionInGeneralActivity = 10002,     // BOOTCAMP_ENTER_CARDSET
            BagInGeneralActivity1 = 10006,      // BOOTCAMP_ENTER_BAG
            Signin = 10053,                     // BOOTCAMP_SIGNIN
        }
    }
}

// Tutorial blocks (DefineValue.BOOTCAMP_*) of the contest screen.
public enum BootcampTriggerKind
{
    TRIGGER_ID_CONTEST_LOCK = 10047,        // BOOTCAMP_LOCK_CONTEST_LEVEL
    TRIGGER_ID_START_11 = 10050,            // BOOTCAMP_ENTER_CONTEST
}
