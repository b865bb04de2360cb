/*
 * Exposes a FacebookResultCallback as a Facebook.FacebookDelegate; Adapt returns the wrapper's
 * Invoke, which passes the FBResult through to the stored callback unchanged.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace CompilerGenerated
{
	[Serializable]
	sealed class FacebookResultAdapter
	{
		public FacebookResultAdapter(FacebookResultCallback from)
		{
			Target = from;
		}
		
		public void Invoke(FBResult arg0)
		{
			Target(arg0);
		}
		
		public static Facebook.FacebookDelegate Adapt(FacebookResultCallback from)
		{
			return new Facebook.FacebookDelegate(new FacebookResultAdapter(from).Invoke);
		}
		
		protected FacebookResultCallback Target;
	}
}
