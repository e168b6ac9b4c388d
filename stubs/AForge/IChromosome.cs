// Stand-in for AForge.NET's genetic library (AForge.Genetic): an individual's genetic material.
namespace AForge.Genetic
{
	public interface IChromosome
	{
		double Fitness { get; }
		/// <summary> a deep copy </summary>
		IChromosome Clone();
	}
}
