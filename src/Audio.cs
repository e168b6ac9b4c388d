/// <summary>
/// Resource names of the game's sounds.
/// </summary>
public static class Audio
{
	/// <summary>
	/// AudioClips played while a generation evolves.
	/// </summary>
	public static class sounds
	{
		public const string ambiant1 = "ambiant1";
		public const string ambiant3 = "ambiant3";
		public const string ambiant4 = "ambiant4";
		public const string ambiant5 = "ambiant5";
	}
}
