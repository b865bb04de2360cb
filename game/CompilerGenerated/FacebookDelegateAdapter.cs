/*
 * Lets a no-argument callback serve as a Facebook.FacebookDelegate: Adapt builds the wrapper and
 * returns its Invoke, which drops the FBResult before calling the stored callback.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace CompilerGenerated
{
	[Serializable]
	sealed class FacebookDelegateAdapter
	{
		public FacebookDelegateAdapter(NoArgCallback from)
		{
			Target = from;
		}
		
		public void Invoke(FBResult arg0)
		{
			Target();
		}
		
		public static Facebook.FacebookDelegate Adapt(NoArgCallback from)
		{
			return new Facebook.FacebookDelegate(new FacebookDelegateAdapter(from).Invoke);
		}
		
		protected NoArgCallback Target;
	}
}
