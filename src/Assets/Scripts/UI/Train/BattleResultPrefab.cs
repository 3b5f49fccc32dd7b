using UnityEngine;

// The result plate of a training fight: below zero a defeat, zero a draw, above zero a victory.
public class BattleResultPrefab : MonoBehaviour {
	public void SetResult(int result) {
		transform.FindChild("DefeatPlate").gameObject.SetActive(result < 0);
		transform.FindChild("DrawPlate").gameObject.SetActive(result == 0);
		transform.FindChild("VictoryPlate").gameObject.SetActive(result > 0);
	}
}
