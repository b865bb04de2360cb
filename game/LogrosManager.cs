/*
 * Shows earned achievements one at a time as a pop-up. Each frame, Update waits until the previous
 * pop-up has had show_time plus fade_time (4 s). It then takes the oldest URL from
 * mobileIntegration.pending_achievements and finds its FBlogro. It fills the scene's icon, title
 * and points and starts their fade. Once the queue is empty, it disables the GUI after the same 4
 * s.
 */
using System;
using UnityEngine;

[Serializable]
public class LogrosManager : MonoBehaviour
{
	public DefaultGUI logrosmanager;
	private float start_time;
	private float show_time = 1.0f;
	private float fade_time = 3.0f;
	private FacebookIntegration facebook;

	public virtual void Start()
	{
		logrosmanager.enabled = false;
		facebook = null;
		// Far in the past, so the first queued achievement shows at once.
		start_time = -1000;
	}

	public virtual void Update()
	{
		if (mobileIntegration.pending_achievements.Count > 0)
		{
			if (Time.time - start_time > show_time + fade_time)
			{
				string url = mobileIntegration.pending_achievements[0];
				// Removed before the lookups below, so an achievement that cannot be shown is
				// dropped rather than retried.
				mobileIntegration.pending_achievements.RemoveAt(0);
				if (facebook == null)
				{
					MainMenu mainmenu = this.gameObject.GetComponent<MainMenu>();
					facebook = mainmenu.facebook;
				}
				if (facebook == null) return;
				FBlogro logroObj = null;
				foreach (FBlogro logro in FacebookIntegration.achievements.Values)
				{
					if (logro.url == url)
					{
						logroObj = logro;
						break;
					}
				}
				if (logroObj == null) return;
				logrosmanager.enabled = true;
				foreach (DefaultGUI.GUIObject guiObj in logrosmanager.scene_objects)
				{
					if (guiObj.name == "icon")
						guiObj.tex = logroObj.image;
					else if (guiObj.name == "box")
						guiObj.text = logroObj.title;
					else if (guiObj.name == "coins")
						guiObj.text = "" + logroObj.points;
					guiObj.Fade(show_time, fade_time);
				}
				start_time = Time.time;
			}
		}
		else if (logrosmanager.enabled)
		{
			if (Time.time - start_time > show_time + fade_time)
				logrosmanager.enabled = false;
		}
	}
}
