// Stand-in for the Boo runtime (Boo.Lang.Runtime) that UnityScript code compiles against: only the
// string + value operator that mainLogoJS.cs calls, as plain concatenation.
namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, object rhs)
		{
			return lhs + rhs;
		}

		public static string op_Addition(string lhs, string rhs)
		{
			return lhs + rhs;
		}
	}
}
