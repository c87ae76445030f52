namespace CodeStage.AntiCheat.Common
{
	/// <summary>
	/// Anti-Cheat Toolkit constants.
	/// </summary>
	internal class Constants
	{
		/// <summary>
		/// Prefix that added to all Debug.Log and Debug.LogError calls produced by ACTk.
		/// </summary>
		internal const string LOG_PREFIX = "[ACTk] ";
	}
}
