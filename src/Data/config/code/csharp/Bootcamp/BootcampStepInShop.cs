/*
 * Ready only when the base conditions hold and a ShopMain is present; the base Execute and hint
 * behaviour are used unchanged.
 */
using UnityEngine;

public class BootcampStepInShop : BootcampStep {
    public BootcampStepInShop(int id)
        : base(id) {

    }

    public override bool CheckCondition() {
        if (base.CheckCondition()) {
            var main = Object.FindObjectOfType<ShopMain>();
            if (main == null) {
                return false;
            }
            return true;
        }
        return false;
    }
}
