/*
 * Lets a texture-only callback serve as a TextureLoadedDelegate; Adapt returns the wrapper's
 * Invoke, which passes on the texture and drops the string.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace CompilerGenerated
{
	[Serializable]
	sealed class TextureCallbackAdapter
	{
		public TextureCallbackAdapter(TextureCallback from)
		{
			Target = from;
		}
		
		public void Invoke(Texture2D arg0, string arg1)
		{
			Target(arg0);
		}
		
		public static TextureLoadedDelegate Adapt(TextureCallback from)
		{
			return new TextureLoadedDelegate(new TextureCallbackAdapter(from).Invoke);
		}
		
		protected TextureCallback Target;
	}
}
