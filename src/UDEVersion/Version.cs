namespace UDEVersion
{
	///<summary>
	/// Returns the component version.
	///</summary>
	static class Version
	{
		/// <summary>
		/// Its last part matches BuildNo.
		/// </summary>
		public const string ComponentVersion = "2022.3.0.18266";
	}
}
