using UnityEngine;

/// <summary>
/// Build-wide settings, on the object named GameObjectFinder.GlobalConfiguration.
/// </summary>
public class GlobalConfiguration : MonoBehaviour
{
	/// <summary>
	/// Languages that can be forced instead of the system language.
	/// </summary>
	public enum FORCED_LANGUAGE { NONE, CHINESE, ENGLISH, SPANISH, RUSSIAN, ITALIAN }

	/// <summary>
	/// When true the build screen shows no banner.
	/// </summary>
	public bool m_noAds = false;

	/// <summary>
	/// Language set at start; NONE uses the system language.
	/// </summary>
	public FORCED_LANGUAGE m_forcedLanguage = FORCED_LANGUAGE.NONE;

	/// <summary>
	/// A demo build stops at its expiration date (midnight local time).
	/// </summary>
	public bool m_demo = true;
	public int m_expirationYear = 2026;
	public int m_expirationMonth = 8;
	public int m_expirationDay = 1;
}
