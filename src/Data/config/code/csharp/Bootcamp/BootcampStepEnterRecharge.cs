/*
 * Ready only when a MainContainer exists and the object named FlexContainer is found with its 2D
 * collider disabled; if either object is missing the result is false.
 */
using UnityEngine;

public class BootcampStepEnterRecharge : BootcampStep {
    public BootcampStepEnterRecharge(int id)
        : base(id) {

    }

    public override bool CheckCondition() {
        if (base.CheckCondition()) {
            var mainContainer = Object.FindObjectOfType<MainContainer>();
            if (mainContainer == null) {
                return false;
            }
            var flexContainer = GameObject.Find("FlexContainer");
            if (flexContainer == null) {
                return false;
            }
            return !flexContainer.collider2D.enabled;
        }
        return false;
    }
}
