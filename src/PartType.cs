/// <summary>
/// Names of the part populations, as PartsPopulation keys them.
/// </summary>
public static class PartType
{
	public const string Head = "Head";
	public const string Body = "Body";
}
