/*
 * After a two-second delay, spawns two random barrage entries every half second, skipping creation
 * while the static stop flag is set.
 */
using UnityEngine;
using System.Collections;

public class BarrageController : MonoBehaviour {
    public static bool stop = false;

	// Use this for initialization
	void Start () {
        StartCoroutine("Show");
	}

    IEnumerator Show() {
        yield return new WaitForSeconds(2);
        
        while (true) {

            if (!stop) {
                CreateARandomBarrage();
                CreateARandomBarrage();
            }

            yield return new WaitForSeconds(0.5f);
        }
    }
	
	public void CreateARandomBarrage() {
		// Size falls in 20..29 and color in 0..4, because Random.Range with ints excludes its
		// upper bound.
		ShowBarragePanel.Create(new BarrageItem {
			size = Random.Range(20, 30),
			content = "abcdefgdsfdddddddddfsgshejtjdddd",
			color = Random.Range(0, 5)
		});
	}
}
