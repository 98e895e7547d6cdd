namespace UDEVersion
{
	///<summary>
	/// Returns the build number.
	///</summary>
	static class BuildVersion
	{
		/// <summary>
		/// Must match the last part of ComponentVersion.
		/// </summary>
		public const string BuildNo = "18266";
	}
}
