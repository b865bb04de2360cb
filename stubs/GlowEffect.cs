// Plain stand-in of the Unity engine's glow image effect (a camera component): its settings only, nothing is drawn.
using UnityEngine;

public class GlowEffect : MonoBehaviour
{
	public float glowIntensity = 1.5f;
	public Color glowTint = new Color(1, 1, 1, 0);
}
