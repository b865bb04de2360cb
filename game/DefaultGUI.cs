/*
 * Scales a list of immediate-mode GUI elements from a fixed design width to the current screen,
 * with the strip given by mobileIntegration.getAdHeight() taken off the bottom. Recalculate sets
 * the shared static scale factors and full-screen rect, then asks each GUIObject to rebuild its
 * rect against a named parent and binds it to a DefaultGUIController fetched by component name.
 * Each frame, Update runs per-object input (drag scrolling, aux clicks) and rechecks the ad
 * height. OnGUI draws the objects in list order and wraps scroll-box children in scroll views.
 * Because the statics are shared, the last DefaultGUI to recalculate sets them for every instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class DefaultGUI : MonoBehaviour
{
	/// <summary>
	/// El controlador de GUI al que se va a avisar
	/// </summary>
	public GameObject gui_controller;
	/// <summary>
	/// El nombre del script de control de GUI que se ha de lanzar
	/// </summary>
	public string gui_controller_name;

	/// <summary>
	/// El skin de GUI para estilos predefinidos
	/// </summary>
	public GUISkin skin;
	
	/// <summary>
	/// List order is both draw order and recalculation order. A child reads its parent's rect as it
	/// stands at that moment, so a parent listed later gives its previous rect. Children of a
	/// scroll box must come directly after it.
	/// </summary>
	public List<GUIObject> scene_objects;

	/// <summary>
	/// El ancho de pantalla con el que se va a trabajar según menu (sin CROPPEN)
	/// </summary>
	public int base_width = 960;
	/// <summary>
	/// Screen height minus the ad height. It is written by Recalculate and read by scroll boxes to
	/// size themselves.
	/// </summary>
	public static float screen_height;
	/// <summary>
	/// Proporciones
	/// </summary>
	public static float xp, yp, finalw, finalh;
	/// <summary>
	/// This is the fallback parent rect for objects with an empty or unmatched parent, and its
	/// height excludes the ad strip.
	/// </summary>
	public static Rect full_screen;

	/// <summary>
	/// Ad height seen at the last layout. CustomUpdate compares against it to trigger a relayout.
	/// </summary>
	private int last_height;

	/// <summary>
	/// Depth que se le aplica a este GUI. Apilando se puede hacer el nido
	/// </summary>
	public int depth;

	void Start()
	{
		// The ad height must be known before Recalculate, which subtracts it from the screen
		// height.
		last_height = mobileIntegration.getAdHeight();
		full_screen = new Rect(0,0,(float)Screen.width, (float)Screen.height-(float)last_height);
		Recalculate();

		CustomStart();
	}

	void Update()
	{
		CustomUpdate();
	}

	void OnGUI()
	{
		// Unity draws lower depth values on top when several OnGUI scripts overlap, so stacking
		// DefaultGUIs relies on this value.
		GUI.depth = depth;

		DrawBody();
	}

	/// <summary>
	/// Ayuda a pasar de números 213123 a 213,123. En número llega una string supuestamente bien formateada.
	/// </summary>
	/// <returns>The number.</returns>
	/// <param name="num">Number.</param>
	public static string formatNumber(string num)
	{
		// Only the part before the first '.' is grouped and the text after it is appended
		// unchanged, so "1.2.3" returns "1.2". An empty string returns empty. For "-123456", the
		// comma that would fall before '-' is skipped, giving "-123,456".
		string[] parts = num.Split(new char[]{'.'});
		num = parts[0];
		string formated = string.Empty;
		for (int i = num.Length - 1; i >= 0;i--) {
						// The left side counts digits from the right end, so a comma goes before
						// every third character except the last one and the sign.
						if((num.Length - i - 1)%3 == 0 && (num.Length - i - 1 > 0) && num[i] != "-"[0])
				{
					formated = "," + formated;
				}
			formated = num[i] + formated;
		}

		if(parts.Length > 1)
			formated = formated + "." + parts[1];
		return formated;
	}

	public void Recalculate()
	{
		screen_height = (float)Screen.height-(float)last_height;
		full_screen = new Rect(0,0,(float)Screen.width, screen_height);

		// The aspect ratio uses the full Screen.height, not screen_height, so the ad strip shrinks
		// only full_screen and scroll boxes and does not change the scale. For 1920x1080 with
		// base_width 960: finalh is 540, and xp and yp are both 2.
		float aspect = (float)Screen.width/(float)Screen.height;
		finalw = base_width;
		finalh = finalw / aspect;
		
		xp = (float)Screen.width / finalw;
		yp = (float)Screen.height / finalh;
		
		// This looks up the component by its string name. A name that is not found yields a null
		// controller, and objects then report nothing.
		DefaultGUIController dgc = (DefaultGUIController)gui_controller.GetComponent(gui_controller_name);
		
		// The controller gets this "awake" call on every recalculation, including each ad-height
		// change, not just once.
		if(dgc != null)
			dgc.OnClickListener(transform.name, "awake",0);
		
		// Each object gets its parent's rect, then the controller and this GameObject's name,
		// which it includes in every click it reports.
		foreach (GUIObject go in scene_objects) {
			go.recalculate(findRectGUIObjectByName(go.parent));
			go.setGUIController(transform.name, dgc);
		}
	}

	public Rect findRectGUIObjectByName(string name)
	{
		// A null or empty name and an unmatched name both resolve to full_screen. With duplicate
		// names, the first match wins.
		if(name == null || name == string.Empty)
			return full_screen;
		foreach (GUIObject aux in scene_objects) {
			if(aux.name == name)
			{
				return aux.getRect();
			}
		}
		return full_screen;
	}

	private void CustomStart()
	{
	}

	private void CustomUpdate()
	{
		// This polls the ad height every frame and rebuilds the whole layout when it changes.
		if(mobileIntegration.getAdHeight() != last_height)
		{
			last_height = mobileIntegration.bannerHeight;
			Recalculate();
		}

		foreach (GUIObject go in scene_objects) {
			go.customUpdate();
		}
	}

	public void DrawBody()
	{
		if(skin)
		{
			GUI.skin = skin;
		}

		// This tracks a scroll view opened by a VerticalScrollBox's draw. Following objects are
		// drawn inside it while their scrollbox_parent equals that box's name, and the first
		// object with a different value closes it.
		bool scrolling = false;
		string parent_id = string.Empty;

		foreach (GUIObject go in scene_objects) {
			if(scrolling && go.scrollbox_parent != parent_id)
			{
				GUI.EndScrollView();
				scrolling = false;
			}
			go.draw ();
			// A box that is hidden, faded out or drawn in a fixed colour began no view.
			if(go.type == GUIObjectType.VerticalScrollBox && go.visible && !go.draw_in_color)
			{
				scrolling = true;
				parent_id = go.name;
			}
		}

		// This closes a view still open after the last object, keeping BeginScrollView and
		// EndScrollView paired.
		if(scrolling)
		{
			GUI.EndScrollView();
			scrolling = false;
		}
	}

	/// <summary>
	/// Returns the first object with that name, or null if none matches.
	/// </summary>
	public GUIObject FindElement(string elem)
	{
		foreach (GUIObject obj in scene_objects) {
			if (obj.name == elem)
				return obj;
		}

		return null;
	}
	
	public static float getCenteredCoord(float origin, float parent_w, float w, float offset)
	{
		// Centres w inside parent_w. With origin 0, parent 960, w 200 and offset 10, the result is
		// 390.
		return origin + parent_w / 2f - w / 2f + offset;
	}
	
	public static float getLeftCoord(float origin, float offset)
	{
		return origin + offset;
	}
	
	public static float getRightCoord(float origin, float w, float offset)
	{
		// This measures from a far edge (xMax or yMax) inward. xMax 960, w 200 and offset 10 give
		// 750.
		return origin - w - offset;
	}

	[System.Serializable]
	public class GUIObjectData
	{
		public Texture2D tex;
		public Texture2D tex_pressed;
		public string text;
		public string payload;
		public bool visible = true;
		public bool enabled = true;

		public GUIObjectData(bool on)
		{
			if(on)
			{
				visible = true;
				enabled = true;
			}
		}
	}

	[System.Serializable]
	public enum GUIObjectType
	{
		/// <summary>
		/// Array repeats one label array_num times and is separate from the isArray grid driven by
		/// array_data.
		/// </summary>
		Box, Label, Button, VerticalScrollBox, Array
	};

	[System.Serializable]
	public class GUIObject
	{
		public string name;
		public int move_up;
		public int move_down;
		public bool duplicate;

		/// <summary>
		/// Si se usa el parent class para anclar, éste será el nombre de el otro component que tomo de referencia. En caso de estar vacía la caja será con respecto a toda la pantalla.
		/// </summary>
		public string parent;

		public Texture2D tex;
		public Texture2D tex_pressed;

		/// <summary>
		/// These are design units, multiplied by xp and yp in recalculate. width and height are
		/// overwritten when tex is set.
		/// </summary>
		public int offx;
		public int offy;
		public int width;
		public int height;

		public GUIObjectType type;
		/// <summary>
		/// All four sides are scaled by xp, including top and bottom.
		/// </summary>
		public RectOffset scrollbox_padding;
		/// <summary>
		/// Content height in design units, scaled by yp into scroll_rect.
		/// </summary>
		public int scrollbox_height;
		/// <summary>
		/// Name of the scroll box this object is drawn inside, matched in DrawBody.
		/// </summary>
		public string scrollbox_parent;

		/// <summary>
		/// A press inside rect calls gui_controller directly, and that controller is supplied by
		/// setGUIController during Recalculate.
		/// </summary>
		public bool clickable;
		/// <summary>
		/// Picks the parent edge or centre used by getRectSize.
		/// </summary>
		public TextAnchor anchor;

		public int fontSize;
		public Font font;
		public TextAnchor text_anchor;
		public Color text_color;
		public bool text_shadow;
		public string text;
		public RectOffset text_padding;

		/// <summary>
		/// One style per object, rebuilt by recalculate. Its background is swapped per cell and per
		/// pressed state while drawing.
		/// </summary>
		private GUIStyle style;
		public bool visible = true;
		public bool enabled = true;
		
		private DefaultGUIController gui_controller;
		private string game_object_name;
		
		public int array_num;
		public int array_offx;
		public int array_offy;

		/// <summary>
		/// Draws one cell per array_data entry in rows of array_cols. An array_cols of zero throws
		/// DivideByZeroException.
		/// </summary>
		public bool isArray;
		public int array_cols;
		public List<GUIObjectData> array_data;
		
		/// <summary>
		/// rect is the screen-space box. scroll_rect is the scroll box's content area.
		/// </summary>
		private Rect rect;
		private Rect scroll_rect;
		
		/// <summary>
		/// Si este botón tiene que estar oscilando
		/// </summary>
		public bool featured;

		public GUIObject()
		{
			// The style must exist before recalculate and the setters write to it.
			style = new GUIStyle();
			name = string.Empty;
		}

		public static RectOffset cloneRect(RectOffset r)
		{
			// A new RectOffset keeps the clone from sharing padding with the source. A null r
			// throws.
			RectOffset result = new RectOffset(r.left, r.right, r.top, r.bottom);
			return result;
		}

		/// <summary>
		/// Clona este objeto
		/// </summary>
		/// <returns></returns>
		public GUIObject clone()
		{
			// The computed rect, animation state, array_data, array_cols, isArray, word_wrap and
			// the controller binding are not copied, so the copy needs recalculate and
			// setGUIController before drawing. Textures and font are shared references.
			GUIObject go = new GUIObject ();

			go.name = name;
			go.move_up = move_up;
			go.move_down = move_down;
			go.duplicate = duplicate;
			go.visible = visible;
			go.enabled = enabled;
			
			go.parent = this.parent;
			
			go.tex = tex;
			go.tex_pressed = tex_pressed;
			
			go.offx = offx;
			go.offy = offy;
			go.width = width;
			go.height = height;
			go.percentWidth = percentWidth;
			go.percentHeight = percentHeight;
			
			go.type = type;
			go.scrollbox_padding = cloneRect(scrollbox_padding);
			go.scrollbox_height = scrollbox_height;
			go.scrollbox_parent = scrollbox_parent;

			go.clickable = clickable;
			go.anchor = anchor;
			
			go.fontSize = fontSize;
			go.font = font;
			go.text_anchor = text_anchor;
			go.text_color = text_color;
			go.text_shadow = text_shadow;
			go.text = text;
			go.text_padding = cloneRect(text_padding);

			go.array_num = array_num;
			go.array_offx = array_offx;
			go.array_offy = array_offy;
			
			go.featured = featured;
			
			go.isScrollable = isScrollable;

			return go;
		}

		private float scale = 1, scale_final = 1;

		/// <summary>
		/// A value of 1 selects tex, and any other value selects tex_pressed.
		/// </summary>
		private int current_tex = 1;

		/// <summary>
		/// Starts true. With move_time_total still zero and a positive elapsed time, the first draw
		/// gets infinite progress and clears it without moving the rect.
		/// </summary>
		public bool moving = true;

		/// <summary>
		/// dx and dy give the target centre in screen pixels. draw interpolates linearly over time
		/// real seconds, and while moving, grow, featured wobble and rotation are not applied.
		/// </summary>
		public void moveTo(float dx, float dy, float time)
		{
			move_time_start = Time.realtimeSinceStartup;
			move_time_total = time;
			move_start_x = rect.x;
			move_start_y = rect.y;
			move_dest_x = dx - rect.width/2;
			move_dest_y = dy - rect.height/2;
			moving = true;
		}

		private float alpha = 1;

		/// <summary>
		/// Scale rises linearly from 1 to dest_scale. A dest_scale of 1 or less reaches its clamp
		/// on the first draw, and once growing ends the matrix is no longer set, so the object
		/// returns to normal size.
		/// </summary>
		public void Grow(float dest_scale, float time)
		{
			scale = 1;
			scale_final = dest_scale;
			growing = true;
			grow_time_start = Time.realtimeSinceStartup;
			grow_time_total = time;
		}
		
		public void Fade(float time)
		{
			Fade(time, 0);

		}
		/// <summary>
		/// Setting visible makes even a hidden object fade out from full opacity.
		/// </summary>
		public void Fade(float time, float delay)
		{
			fade_delay = delay;
			alpha = 1;
			fading = true;
			fade_time_start = Time.realtimeSinceStartup;
			fade_time_total = time;
			visible = true;
		}

		public void setGUIController(string go_name, DefaultGUIController cont)
		{
			game_object_name = go_name;
			gui_controller = cont;
		}

		private float rotation;
		private float refreshRotation;

		/// <summary>
		/// rot is in degrees per second, and the accumulated angle restarts at zero.
		/// </summary>
		public void rotate(float rot)
		{
			rotation = rot;
			refreshRotation = 0;
		}

		public void setRectHeight(float h)
		{
			rect.height = h;
		}
		
		public void setRectHeightBottom(float h)
		{
			// Keeps the bottom edge fixed. With y 100 and height 50, setting 20 moves y to 130.
			rect.y = rect.yMax - h;
			rect.height = h;
		}
		
		public Rect getRect()
		{
			return rect;
		}
		
		public void setTexture(int n)
		{
			current_tex = n;
			if(n == 1)
			{
				style.normal.background = tex;
			}
			else
			{
				style.normal.background = tex_pressed;
			}
		}
		
		/// <summary>
		/// Replaces whichever texture slot is currently shown.
		/// </summary>
		public void setTexture(Texture2D t)
		{
			if(current_tex == 1)
			{
				tex = t;
				style.normal.background = tex;
			}
			else
			{
				tex_pressed = t;
				style.normal.background = tex_pressed;
			}
		}
		
		public void setPosition(float screen_x, float screen_y)
		{
			// Centres rect on the given screen point.
			rect.x = screen_x  - rect.width/2;
			rect.y = screen_y - rect.height/2;
		}
		
		/// <summary>
		/// Hace que el objeto se dibuje con un color fijo.
		/// </summary>
		/// <param name="c">C.</param>
		public void setColor(Color c)
		{
			// From now on draw takes the drawColor path and skips enabled state, animations and
			// fading.
			col = c;
			draw_in_color = true;
		}

		private bool growing = false;
		private float grow_time_start;
		private float grow_time_total;

		private float move_start_x;
		private float move_start_y;
		private float move_dest_x;
		private float move_dest_y;
		private float move_time_total;
		private float move_time_start;

		private bool fading = false;
		private float fade_time_start;
		private float fade_time_total;
		private float fade_delay;

		/// <summary>
		/// Internal so DrawBody can tell that no scroll view was opened.
		/// </summary>
		internal bool draw_in_color = false;
		private Color col;

		/// <summary>
		/// Multiplies the texture size in recalculate, and 0 is treated as 1.
		/// </summary>
		public float percentWidth = 1;
		public float percentHeight = 1;

		public void drawColor()
		{
			// Restores the previous GUI.color so later objects are not tinted.
			Color oldcolor = GUI.color;
			GUI.color = col;
			GUI.Label(rect, text, style);
			GUI.color = oldcolor;	
		}
		
		public void draw()
		{
			if(!visible)
			{
				return;
			}
			
			if(draw_in_color)
			{
				drawColor();
				return;
			}
			
			GUI.enabled = enabled;
			
			if(moving)
			{
				// d is the fraction of move time elapsed. For example, 0.3 s into a 0.6 s move
				// gives 0.5, halfway.
				float d = (Time.realtimeSinceStartup-move_time_start)/move_time_total;
								
				if(d >= 1)
				{
					moving = false;
				}
				else
				{
					rect.x = move_start_x + (move_dest_x - move_start_x) * d;
					rect.y = move_start_y + (move_dest_y - move_start_y) * d;
				}
			}
			else
			if(growing)
			{
				// With dest_scale 2 and time 0.5, the scale is 1.5 at 0.25 s.
				scale = 1 + (scale_final - 1)*(Time.realtimeSinceStartup-grow_time_start)/grow_time_total;
				if(scale >= scale_final)
				{
					scale = scale_final;
					growing = false;
				}
				float cx = (rect.xMax+rect.xMin)/2, cy = (rect.yMax+rect.yMin)/2;
				// Translating the centre to the origin, scaling, then translating back scales
				// about the rect's centre.
				GUI.matrix =  Matrix4x4.TRS(new Vector3(cx,cy,0), Quaternion.identity, Vector3.one) * Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one*scale) * Matrix4x4.TRS(new Vector3(-cx,-cy,0), Quaternion.identity, Vector3.one);
			}
			else if(featured)
			{
				float cx = (rect.xMax+rect.xMin)/2, cy = (rect.yMax+rect.yMin)/2;
				// This stretches x and squeezes y in opposite directions by up to 5%, using scaled
				// Time.time with a period of about 1.57 s.
				float d = 0.05f * Mathf.Cos(Time.time * 4);
				GUI.matrix =  Matrix4x4.TRS(new Vector3(cx,cy,0), Quaternion.identity, Vector3.one) * Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1+d, 1-d, 1)) * Matrix4x4.TRS(new Vector3(-cx,-cy,0), Quaternion.identity, Vector3.one);
			}
			else
			{
				if(rotation != 0)
				{
					Vector2 center = new Vector2(rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f);
					GUIUtility.RotateAroundPivot(refreshRotation, center);
					// OnGUI runs for several events per frame, so the angle advances only on
					// Repaint to count each frame once.
					if(Event.current.type == EventType.Repaint)
						refreshRotation+=Time.deltaTime*rotation;
				}
			}
			
			Color new_col = GUI.color;
			// Alpha is reset every draw so a fade does not leak into objects drawn later.
			new_col.a = 1;
			
			if(fading)
			{
				if(Time.realtimeSinceStartup-fade_time_start >= fade_delay)
				{
					if(fade_delay > 0)
					{
						// When the delay ends, the clock restarts so the fade duration counts from
						// that moment.
						fade_time_start = Time.realtimeSinceStartup;
						fade_delay = 0;
					}
					
					// With time 2, alpha is 0.5 one second after the delay.
					alpha = 1-(Time.realtimeSinceStartup-fade_time_start)/fade_time_total;
					if(alpha < 0)
					{
						alpha = 0;
						// The object is hidden, and later draws stop at the visible check.
						visible = false;
						fading = false;
						return;
					}
					new_col.a = alpha;
				}
			}

			GUI.color = new_col;
			
			if(isArray)
			{
				float bak_x = rect.x, bak_y = rect.y;

				int col = 0;
				for (int i=0;i<array_data.Count;i++) {
					int rowNumber = i/array_cols;

					col = i%array_cols;

					// With array_cols 3, index 4 is row 1, column 1. The rect is restored
					// afterwards so the layout rect is unchanged.
					rect.x = bak_x + col * array_offx * xp;
					rect.y = bak_y + rowNumber * array_offy * yp;
					actualDraw(i);
				}
				
				rect.x = bak_x;
				rect.y = bak_y;
			}
			else
			{
				actualDraw(text, 0);
			}
			GUI.matrix = Matrix4x4.identity;
		}
		
		private void actualDraw(int index)
		{
			if(!array_data[index].visible)
				return;
			
			bool oldEnabled = GUI.enabled;
			GUI.enabled = array_data[index].enabled;
			
			Texture2D tt;
			
			if(current_tex == 1)
			{
				tt = array_data[index].tex;
				if(tt == null)
					tt = tex;
			}
			else
			{
				tt = array_data[index].tex_pressed;
				if(tt == null)
					tt = tex_pressed;
			}
			
			// The shared style keeps the last cell's background after the loop.
			style.normal.background = tt;
			
			actualDraw((array_data[index].text == null)?text:array_data[index].text, index);
			GUI.enabled = oldEnabled;
		}
		
		private void actualDraw(string text, int index)
		{
			switch (type) {
			case GUIObjectType.Button:
				// GUI.Button is true on release inside the rect. The report carries this
				// GameObject's name, the element name and the cell index.
				if(GUI.Button(rect, text, style))
				{
					if(gui_controller != null)
						gui_controller.OnClickListener(game_object_name, this.name, index);
				}
				break;

			case GUIObjectType.Label:
				if(text_shadow)
				{
					GUI.Label(rect, text, style);
					Texture2D aux = style.normal.background;
					style.normal.background = null;
					
					// The shadow is offset by 3 design units. The text is drawn with its
					// background, then a black shadow without it, then the text again on top.
					float sep = xp * 3;
					
					rect.x+=sep;rect.y+=sep;
					style.normal.textColor = Color.black;
					
					GUI.Label(rect, text, style);
					
					style.normal.textColor = text_color;
					rect.x-=sep;rect.y-=sep;
					GUI.Label(rect, text, style);
					
					style.normal.background = aux;
				}
				else
				{
					GUI.Label(rect, text, style);
				}
				break;

			case GUIObjectType.Box:
				GUI.Label(rect, text, style);
				break;

			case GUIObjectType.VerticalScrollBox:
				// scrollPositionY is passed in and read back, so customUpdate's drag changes and
				// GUI input both persist. DrawBody closes this view.
				scrollPositionY = GUI.BeginScrollView(rect, 
			                                              scrollPositionY, scroll_rect, false, false);
				break;

			case GUIObjectType.Array:
				float bak_x = rect.x, bak_y = rect.y;

				for (int i = 0; i < array_num; i++) {
					// Copies step diagonally by i times the offsets, scaled by xp and yp.
					rect.x = bak_x + (i * array_offx) * xp;
					rect.y = bak_y + (i * array_offy) * yp;
					GUI.Label(rect, text, style);
				}

				rect.x = bak_x;
				rect.y = bak_y;
				break;

			default:
				break;
			}
		}
		
		public bool isScrollable;
		
		private bool scrolling = false;
		private float scrollStart;
		private float scroll_speed;
		
		public Vector2 scrollPositionY;
		
		public void customUpdate()
		{
			if( type == GUIObjectType.VerticalScrollBox && isScrollable )
			{
				if( Input.GetMouseButtonDown(0) )
				{
					// Input.mousePosition has its origin at the bottom left, so y is flipped with
					// Screen.height to match GUI coordinates.
					if( Input.mousePosition.x > rect.x )
					{
						if( Input.mousePosition.x < rect.x+rect.width )
						{
							if( Screen.height-Input.mousePosition.y > rect.y )
							{
								if( Screen.height-Input.mousePosition.y < rect.y+rect.height )
								{
									scrolling = true;
									// This stores the finger-to-content offset so the content
									// follows the drag.
									scrollStart = Input.mousePosition.y-scrollPositionY.y;
								}
							}
						}
					}
				}
				
				if(scrolling)
				{
					if(Input.GetMouseButton(0))
					{
						float old_y = scrollPositionY.y;
						scrollPositionY.y = Input.mousePosition.y-scrollStart;
						// Velocity in pixels per second. It is kept on release for the coast
						// below.
						scroll_speed = (scrollPositionY.y-old_y) / Time.deltaTime;
					}
					else
					{
						scrolling = false;
					}
				}
				else
				{
					if(Mathf.Abs(scroll_speed) > 0.01f)
					{
						// This decays per frame rather than per second. For example, 1000 px/s
						// becomes 930 the next frame, and coasting stops below 0.01.
						scroll_speed*=0.93f;
						scrollPositionY.y +=(scroll_speed * Time.deltaTime);
					}
					else
						scroll_speed = 0;
				}
			}
			
			if(clickable)
			{
				if( Input.GetMouseButtonDown(0) )
				{
					if( Input.mousePosition.x > rect.x )
					{
						if( Input.mousePosition.x < rect.x+rect.width )
						{
							if( Screen.height-Input.mousePosition.y > rect.y )
							{
								if( Screen.height-Input.mousePosition.y < rect.y+rect.height )
								{
									// This fires on press regardless of visible or enabled.
									gui_controller.OnAuxClickListener(game_object_name, this.name);
								}
							}
						}
					}
				}
			}
		}
		
		public void recalculate(Rect parent_rect)
		{
			if(tex != null)
			{
				if(percentWidth == 0)
					percentWidth = 1;
				
				if(percentHeight == 0)
					percentHeight = 1;
				
				// A 200x100 texture with percentWidth 0.5 gives width 100.
				width = (int)(tex.width * percentWidth);
				height = (int)(tex.height * percentHeight);
			}

			if(type != GUIObjectType.VerticalScrollBox)
			{
				rect = getRectSize(anchor, offx * xp, offy * yp, width * xp, height * yp, parent_rect);
			}
			else
			{
				// A scroll box ignores anchor and offsets and fills the screen width and
				// screen_height inside its padding. Its size is then written back in design units.
				rect = new Rect(scrollbox_padding.left * xp, scrollbox_padding.top * xp, Screen.width - scrollbox_padding.left * xp - scrollbox_padding.right * xp, screen_height - scrollbox_padding.top * xp - scrollbox_padding.bottom * xp);
				width = (int) (rect.width / xp);
				height = (int) (rect.height / yp);
				scroll_rect = new Rect(0,0,rect.width, scrollbox_height * yp);
			}
			
			// A fontSize of 20 at xp 2 becomes 40. text_padding must not be null.
			style.fontSize = (int)(fontSize*xp);
			style.font = font;
			style.normal.textColor = text_color;

			setTexture(current_tex);
			if(tex_pressed != null)
				style.active.background = tex_pressed;

			style.alignment = text_anchor;

			style.padding = new RectOffset((int)(text_padding.left * xp),(int)(text_padding.right * xp),(int)(text_padding.top * yp),(int)(text_padding.bottom * yp));

			// Text always wraps without a texture, and with one it follows word_wrap.
			if(tex == null)
				style.wordWrap = true;
			else
				style.wordWrap = word_wrap;
		}
		
		public bool word_wrap;
		
		public static Rect getRectSize(TextAnchor anchor, float offsetx, float offsety, float w, float h, Rect parent_rect)
		{
			Rect result;
			float tx=0,ty=0;
			// Lower anchors measure offsety up from the parent's bottom, Upper anchors measure it
			// down from the top, and Right anchors measure offsetx in from the right.
			switch(anchor)
			{
			case TextAnchor.LowerCenter:
				tx = getCenteredCoord(parent_rect.xMin, parent_rect.width, w, offsetx);
				ty = getRightCoord(parent_rect.yMax, h, offsety);
				break;
			case TextAnchor.LowerLeft:
				tx = getLeftCoord(parent_rect.xMin, offsetx);
				ty = getRightCoord(parent_rect.yMax, h, offsety);
				break;
			case TextAnchor.LowerRight:
				tx = getRightCoord(parent_rect.xMax, w, offsetx);
				ty = getRightCoord(parent_rect.yMax, h, offsety);
				break;
			case TextAnchor.MiddleCenter:
				tx = getCenteredCoord(parent_rect.xMin, parent_rect.width, w, offsetx);
				ty = getCenteredCoord(parent_rect.yMin, parent_rect.height, h, offsety);
				break;
			case TextAnchor.MiddleLeft:
				tx = getLeftCoord(parent_rect.xMin, offsetx);
				ty = getCenteredCoord(parent_rect.yMin, parent_rect.height, h, offsety);
				break;
			case TextAnchor.MiddleRight:
				tx = getRightCoord(parent_rect.xMax, w, offsetx);
				ty = getCenteredCoord(parent_rect.yMin, parent_rect.height, h, offsety);
				break;
			case TextAnchor.UpperCenter:
				tx = getCenteredCoord(parent_rect.xMin, parent_rect.width, w, offsetx);
				ty = getLeftCoord(parent_rect.yMin, offsety);
				break;
			case TextAnchor.UpperLeft:
				tx = getLeftCoord(parent_rect.xMin, offsetx);
				ty = getLeftCoord(parent_rect.yMin, offsety);
				break;
			case TextAnchor.UpperRight:
				tx = getRightCoord(parent_rect.xMax, w, offsetx);
				ty = getLeftCoord(parent_rect.yMin, offsety);
				break;
			}
			
			result = new Rect(tx,ty,w,h);
			return result;
		}
		
		public void setTextColor(Color c)
		{
			text_color = c;
			// This updates the style directly so no full recalculate is needed.
			style.normal.textColor = text_color;
		}
		
		public void setFontSize(int s)
		{
			fontSize = s;
			// This rescales with the current xp, so a later Recalculate gives the same result.
			style.fontSize = (int)(fontSize*xp);
		}
	}
}
