// UnityScript runtime stand-in: the one builtin the scripts use.
namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		// The leading integer part ("1234pts" -> 1234); 0 when there are no digits.
		public static int parseInt(string value)
		{
			string s = (value ?? "").Trim();
			int i = s.StartsWith("-") || s.StartsWith("+") ? 1 : 0;
			while (i < s.Length && char.IsDigit(s[i])) i++;
			int n;
			return int.TryParse(s.Substring(0, i), out n) ? n : 0;
		}
	}
}
