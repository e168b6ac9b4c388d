/// <summary>
/// Names of the scene objects that the screens look up with GameObject.Find.
/// </summary>
public static class GameObjectFinder
{
	/// <summary>
	/// Each string equals its constant's name. GameObject.Find matches names exactly, so renaming
	/// an object in a scene means changing its value here as well.
	/// </summary>
	public const string GlobalConfiguration = "GlobalConfiguration";
	public const string FluffContainer = "FluffContainer";
	public const string DialogOverlay = "DialogOverlay";
	public const string Fluff = "Fluff";
	public const string Background = "Background";
	public const string EvolvingContainer = "EvolvingContainer";
	public const string LoadingStrip = "LoadingStrip";
	public const string Overlay = "Overlay";
	/// <summary>
	/// These are compile-time constants, so every use gets the string copied in and must be rebuilt
	/// when a value changes.
	/// </summary>
	public const string PartsPopulation = "PartsPopulation";
	public const string RobotHand = "RobotHand";
	public const string HandStage = "HandStage";
	public const string Bombs = "Bombs";
	public const string BackButton = "BackButton";
	public const string BackLabel = "BackLabel";
	public const string MenuOverlay = "MenuOverlay";
}
