using UnityEngine;

public class HudLabel : MonoBehaviour {
	private const float WIDTH = 100f;
	private const float HEIGHT = 100f;

	private string 	text;
	private Rect 	rect;
	private bool 	active;
	private Vector3 v_initialPos;
	private GUIStyle style;
	private Camera 	cam;
	private Color 	color;
	private Color 	lastColor;


	// Use this for initialization
	void Start () {
		//iTween library initalization for this object - it's cloned so it needs to be done at runtime :(
		iTween.Init(gameObject);
		v_initialPos = transform.position;
		rect = new Rect (0, 0, WIDTH, HEIGHT);
		cam = Camera.main;
		active = false;
	}

	public void init(string _text) {
		color 		= Color.white;
		text 		= _text;
		active 		= true;
		// MoveBy is relative, so completeHandler must restore the start position before the next
		// rise.
		iTween.MoveBy(gameObject, iTween.Hash("y", 50f, 
		                                      "time", 1.2f,
		                                      "ignoretimescale", true,
		                                      "oncompletetarget", gameObject, 
		                                      "oncomplete", "completeHandler",
		                                      "easetype",iTween.EaseType.easeInQuad));
	}

	public void setStyle(GUIStyle _style) {
		style = _style;
	}

	public bool getActive() {
		return active;
	}
	
	// Update is called once per frame
	void Update () {
		if (active) {
			// Real time, matching the tween that ignores time scale (also while paused); alpha ends
			// near 1 - 0.75*1.2 = 0.1.
			color.a -= 0.75f * Time.unscaledDeltaTime;
		}
	}

	void OnGUI() {
		if (active) {
			// Save and restore GUI.color so the fade tint does not leak into later GUI drawing.
			lastColor = GUI.color;
			GUI.color = color;
			Vector3 posmatrix 		= cam.WorldToScreenPoint (transform.position);
			rect.x 					= posmatrix.x - WIDTH/2;
			// GUI y runs top-down while screen points run bottom-up, so flip it, then center the
			// box.
			rect.y 					= Screen.height - posmatrix.y - HEIGHT /2;
			showText (rect,text, style);
			GUI.color = lastColor;
		}
	}

	private void showText(Rect r, string t, GUIStyle s) {
		// Four black copies offset right, down, left and up form an outline; fontSize 40 gives 1
		// px.
		float r_x = s.fontSize * 0.025f;
		s.normal.textColor = Color.black;
		r.x +=r_x;
		GUI.Label (r, t, s);
		r.x -=r_x;
		r.y +=r_x;
		GUI.Label (r, t, s);
		r.x -=r_x;
		r.y -=r_x;
		GUI.Label (r, t, s);
		r.x +=r_x;
		r.y -=r_x;
		GUI.Label (r, t, s);
		r.y +=r_x;
		s.normal.textColor = Color.white;
		GUI.Label (r, t, s);
	}

	/// <summary>
	/// Called by iTween when the rise ends; frees this slot for HudText to reuse.
	/// </summary>
	void completeHandler () {
		active = false;
		transform.position = v_initialPos;
	}
}
