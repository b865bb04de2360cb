/*
 * Wraps a TextureLoadedCallback so it can be passed where a TextureLoadedDelegate is expected;
 * Adapt returns the wrapper's Invoke, which forwards the texture and string unchanged.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace CompilerGenerated
{
	[Serializable]
	sealed class BoxedTextureCallbackAdapter
	{
		public BoxedTextureCallbackAdapter(TextureLoadedCallback from)
		{
			Target = from;
		}
		
		public void Invoke(Texture2D arg0, string arg1)
		{
			Target(arg0, arg1);
		}
		
		public static TextureLoadedDelegate Adapt(TextureLoadedCallback from)
		{
			return new TextureLoadedDelegate(new BoxedTextureCallbackAdapter(from).Invoke);
		}
		
		protected TextureLoadedCallback Target;
	}
}
