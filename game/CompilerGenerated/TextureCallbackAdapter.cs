using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace CompilerGenerated
{
	[Serializable]
	sealed class TextureCallbackAdapter
	{
		public TextureCallbackAdapter(TextureResultSource from)
		{
			Target = from;
		}
		
		public void Invoke(Texture2D arg0, string arg1)
		{
			Target(arg0);
		}
		
		public static TextureLoadedDelegate Adapt(TextureResultSource from)
		{
			return new TextureLoadedDelegate(new TextureCallbackAdapter(from).Invoke);
		}
		
		protected TextureResultSource Target;
	}
}
