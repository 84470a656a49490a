/*
 * Returns this library's assembly version as text.
 */
using System;
using System.Reflection;

namespace SmartCardOps
{
	public static class SmartCardOpsVersion
	{
		public static string GetVersion()
		{
			// Looks up the assembly defining this class, not the calling application's.
			Version assemblyVersionNumber = Assembly.GetAssembly(typeof(SmartCardOps.SmartCardOpsVersion)).GetName().Version;
			return(assemblyVersionNumber.ToString());
		}
	}
}
