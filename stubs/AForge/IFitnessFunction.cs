// Stand-in for AForge.NET's genetic library (AForge.Genetic): how good a chromosome is.
namespace AForge.Genetic
{
	public interface IFitnessFunction
	{
		double Evaluate(IChromosome chromosome);
	}
}
