/// <summary>
/// Game-wide values.
/// </summary>
public static class GameController
{
	/// <summary>
	/// The scenes in build order, so a value equals its Application.loadedLevel. Tutorial is the
	/// tutorial build screen (scene Tutorial2); TutorialIntro is the scene named Tutorial.
	/// </summary>
	public enum Levels { Intro, Main, MyRobots, TutorialIntro, Tutorial, Build, Choose, RobotView, Print, Trophies, Share }
}
