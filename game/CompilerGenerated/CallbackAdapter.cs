/*
 * Lets a no-argument callback serve as a FacebookResultCallback: Adapt returns the wrapper's
 * Invoke, which ignores the FBResult and calls the stored callback.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace CompilerGenerated
{
	[Serializable]
	sealed class CallbackAdapter
	{
		public CallbackAdapter(NoArgCallback from)
		{
			Target = from;
		}
		
		public void Invoke(FBResult arg0)
		{
			Target();
		}
		
		public static FacebookResultCallback Adapt(NoArgCallback from)
		{
			return new FacebookResultCallback(new CallbackAdapter(from).Invoke);
		}
		
		protected NoArgCallback Target;
	}
}
