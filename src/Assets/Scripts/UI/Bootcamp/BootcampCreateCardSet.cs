/*
 * Treats the card-set feature as unlocked while card sets are not loaded or the valid count
 * differs from the config Value; only when the two are equal do the base requirements decide.
 */
using UnityEngine;
using GameConfig;

public class BootcampCreateCardSet : Bootcamp {

    public BootcampCreateCardSet(int id) : base(id) {
    }

    protected override bool CheckCondition() {
        CardSetMgr csm = CardSetMgr.Instance;
        if (!csm.IsLoaded) {
            return true;
        }
        int value = Config.Value;
        int count = csm.GetValidCount();
        if (value == count) {
            return base.CheckCondition();
        }
        return true;
    }
}
