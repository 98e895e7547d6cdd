/*
 * Compile-time constants holding a component version number, title, GUID and a COMVisible flag.
 */
using System;

namespace UDEVersion
{
	///<summary>
	/// Returns local information
	///</summary>
	static class LocalVersion
	{
		internal const string Version = "5";
		internal const string Title = "Cpu Core View Server";
		internal const string Guid = "bb5aa9ec-70f5-438a-915e-981e65d373b1";
		internal const bool COMVisible = false;
	}
}
