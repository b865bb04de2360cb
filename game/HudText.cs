/*
 * Keeps a pool of twenty floating labels that are created once at start as children of this object
 * and share one style, and gives each addLabel text to the first idle label.
 */
using UnityEngine;

public class HudText : MonoBehaviour {
	public GUIStyle labelStyle;
	public Object 	hud_label;

	private GameObject[] 	o_objects;
	private HudLabel[] 	l_objects;

	// Use this for initialization
	void Start () {
		o_objects 	= new GameObject[20];
		l_objects 	= new HudLabel[20];
		labelStyle.fontSize = (int)(Screen.width*0.06f);
		for(int i = 0; i<o_objects.Length; i++) {
			o_objects[i] = (GameObject)Instantiate (hud_label, transform.position, Quaternion.identity);
			o_objects[i].transform.parent 	= gameObject.transform;
			l_objects[i] 	= o_objects[i].GetComponent<HudLabel> ();
			l_objects[i].setStyle(labelStyle);
		}
	}

	public void addLabel(string _text) {

		// If all twenty labels are still active, the text is dropped.
		foreach (HudLabel l in l_objects) {
			if (!l.getActive()) {
				l.init(_text);
				return;
			}
		}
	}
}
