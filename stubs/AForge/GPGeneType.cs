// Stand-in for AForge.NET's genetic library (AForge.Genetic): the two kinds of symbol in a genetic program.
namespace AForge.Genetic
{
	/// <summary> a function takes arguments, a terminal takes none </summary>
	public enum GPGeneType
	{
		Function,
		Terminal
	}
}
