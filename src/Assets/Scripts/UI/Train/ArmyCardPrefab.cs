using UnityEngine;

// The army card of the training screen: shows the army (archer, cavalry, spearmen, swordmen) it stands for.
public class ArmyCardPrefab : MonoBehaviour {
	public static string[] spriteNames = new string[] {
		"army_archer",
		"army_cavalry",
		"army_spearmen",
		"army_swordmen",
	};

	public void SetArmyTypeTo(TrainMain.ARMY_TYPE type) {
		UISprite sprite = transform.FindChild("Army").GetComponent<UISprite>();
		int index = (int)type;
		if (index >= 0 && index < spriteNames.Length) {
			sprite.gameObject.SetActive(true);
			sprite.spriteName = spriteNames[index];
		} else {
			sprite.gameObject.SetActive(false);
		}
	}
}
