/*
 * Keeps a single object across scene loads: the first Awake takes the static slot, and any later
 * copy destroys its own object.
 */
using System;
using UnityEngine;

[Serializable]
public class TapjoySingleton : MonoBehaviour
{
	[NonSerialized]
	private static TapjoySingleton instance;

	public static TapjoySingleton GetInstance()
	{
		return instance;
	}

	public virtual void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
		}
		else
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}
}
