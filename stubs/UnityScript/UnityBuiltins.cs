// Stand-in for the UnityScript runtime's built-in functions (UnityScript.Lang.UnityBuiltins): only
// parseFloat of an int, which mainLogoJS.cs calls.
namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		public static float parseFloat(int value)
		{
			return value;
		}
	}
}
