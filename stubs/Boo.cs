// Boo runtime stand-in: the runtime service the scripts use (its namespace also gives `using Boo.Lang;`).
namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(object lhs, string rhs) { return lhs + rhs; }
	}
}
