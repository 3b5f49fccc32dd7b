/*
 * Styles one barrage text label from a BarrageItem, remembers its lane index, and destroys its
 * object when AnimaFinish is called at the end of the scroll.
 */
using UnityEngine;

public class BarrageLabel : MonoBehaviour {
	private UILabel myLabel;
	private int index; // list index

    void Awake() {
		myLabel = transform.GetComponent<UILabel>();
	}
	
	public UILabel TextLabel{
		get { return myLabel; }
	}
	
	public int Index {
		get { return index; }
	}

	public void UpdateView(BarrageItem item, int index) {
		this.index = index;
		myLabel.fontSize	= item.GetSize();
		myLabel.text      	= item.content;
		myLabel.color		= item.GetColor();
		
		// Bold items get an outline in their own text color, offset by 0.7 on each axis.
		if (item.IsBold()) {
			myLabel.effectStyle = UILabel.Effect.Outline;
			myLabel.effectColor = item.GetColor();
			myLabel.effectDistance = new Vector2(0.7f,0.7f);
		} else {
			myLabel.effectStyle = UILabel.Effect.None;
		}
	}
	
	public void AnimaFinish(){
		Destroy(gameObject);
	}
}
