using System;
using UnityEngine;

[Serializable]
public class GamesImage : MonoBehaviour
{
	public string location = string.Empty;
	public Rect rect;
	private Texture2D texture;
	private bool loaded;
	private Texture2D frame_texture;
	private Rect frame_rect;
	private WWW wwwpics;

	public GamesImage(Rect r, string loc)
	{
		location = loc;
		rect = r;
		texture = Resources.Load("Buttons/profile") as Texture2D;
		frame_texture = Resources.Load("Buttons/photo_frame") as Texture2D;
		// The frame is 30% wider and 37.5% taller than the photo and offset up and left. With a
		// 100x100 photo at (0,0) the frame is at (-15,-21.5) and is 130x137.5, leaving 15 on each
		// side, 21.5 above and 16 below.
		frame_rect = new Rect(r.xMin - r.width * 0.15f, r.yMin - r.height * 0.215f, r.width * 1.3f, r.height * 1.375f);
		// Without a URL the default profile texture loaded above stays in use.
		if (loc != string.Empty && loc != null)
			fetchImageGame();
		else
			loaded = true;
	}

	public virtual void draw()
	{
		if (!loaded)
			fetchImageGame();
		if (texture != null)
			GUI.DrawTexture(rect, texture, ScaleMode.StretchToFill, true);
		GUI.DrawTexture(frame_rect, frame_texture, ScaleMode.StretchToFill, true);
	}

	public virtual bool button()
	{
		// The button is invisible and only catches the click; the picture and frame are drawn over
		// it afterwards.
		bool result = GUI.Button(rect, string.Empty);
		draw();
		return result;
	}

	public virtual void fetchImageGame()
	{
		// Textures are shared through FacebookIntegration.imageCache keyed by URL, so each picture
		// is downloaded once per URL. The download goes on while the game runs: draw asks again
		// each frame until it is done. A failed one keeps the default texture and is not cached.
		if (!FacebookIntegration.imageCache.ContainsKey(location))
		{
			if (wwwpics == null)
				wwwpics = new WWW(location);
			if (wwwpics.isDone == false)
				return;
			if (string.IsNullOrEmpty(wwwpics.error))
			{
				Texture2D btexture = new Texture2D(50, 50);
				wwwpics.LoadImageIntoTexture(btexture);
				texture = btexture;
				FacebookIntegration.imageCache[location] = btexture;
			}
		}
		else
		{
			texture = FacebookIntegration.imageCache[location];
		}
		loaded = true;
	}
}
