// Stand-in for AForge.NET's genetic library (AForge.Genetic): one symbol of a genetic program.
namespace AForge.Genetic
{
	/// <summary> a symbol that can make random symbols of its own kind </summary>
	public interface IGPGene
	{
		GPGeneType GeneType { get; }
		int ArgumentsCount { get; }
		/// <summary> the most arguments any function of this symbol set takes </summary>
		int MaxArgumentsCount { get; }
		IGPGene Clone();
		/// <summary> draws a new random function or terminal in place </summary>
		void Generate();
		/// <summary> draws a new random symbol of the given type in place </summary>
		void Generate(GPGeneType type);
		IGPGene CreateNew();
		IGPGene CreateNew(GPGeneType type);
	}
}
