/// <summary>
/// Wraps a list of sub-populations and forwards each evolution step to every one of them. The
/// constructor fills that list with a single PartPopulation seeded from a Head. Initialize must run
/// before evolving, because it copies the rates into every sub-population. Fitness is read and
/// written by index across all sub-populations. The wrapper's own Crossover, Mutate, Selection,
/// Exchange and Shuffle do nothing, because the sub-populations do that work inside their own
/// RunEpoch.
/// </summary>
public class RobotPopulation : Population
{
	private System.Collections.Generic.List<Population> m_populations;
	
	public RobotPopulation(int size, SELECTION_METHOD selectionMethod, int armNumberOfGenes, int armNumberOfProductions)
	{		
		// Sizes below 2 are rejected before any state is set.
		if (size < 2){
			throw new System.ArgumentException("Too small population's size was specified.");
		}
		
		m_generationSize = size;
		m_selectionMethod = RobotPopulation.ConvertSelectionMethod(selectionMethod);
		
		m_populations = new System.Collections.Generic.List<Population>();
		
		// The sub-population receives the raw enum, while this object stores the converted
		// selection method.
		m_populations.Add(new PartPopulation(m_generationSize, new Head(60), selectionMethod));
	}
	
	public void Initialize(float crossOverRate, float mutationRate, float randomSelectionPortion, float oneToTwoPointCrossoverRatio, float transposeISRatio, float transposeRootRatio)
	{
		m_crossoverRate = crossOverRate;
		m_mutationRate = mutationRate;
		m_randomSelectionPortion = randomSelectionPortion;
		// These two settings are static, so they apply to every Population at once rather than to
		// this instance only.
		Population.OnePointRatio = oneToTwoPointCrossoverRatio;
		Population.SetMutationRatios(transposeISRatio, transposeRootRatio);
		
		// Each sub-population gets the same three rates.
		foreach (Population population in m_populations){
			population.CrossoverRate = m_crossoverRate;
			population.MutationRate = m_mutationRate;
			population.RandomSelectionPortion = m_randomSelectionPortion;
		}
	}
	
	public Part GetNodes(int idx)
	{
		// Only the first sub-population is read here, and it must be a PartPopulation or the cast
		// throws.
		return ((PartPopulation)m_populations[0])[idx];
	}
	
	public void SetFitness(int idx, int fitness)
	{
		foreach (Population population in m_populations){
			PartPopulation population_p = ((PartPopulation)population);
			// The same index receives the same score in every sub-population.
			population_p[idx].Fitness = fitness;
		}
	}
	
	public int GetFitness(int idx)
	{
	    int fitness = 0;
		foreach (Population population in m_populations){
			PartPopulation population_p = ((PartPopulation)population);
			fitness += population_p[idx].Fitness;
		}
		// The integer division truncates. With two sub-populations scoring 3 and 4 the result is
		// 3, and with one sub-population it is that score unchanged.
		fitness /= m_populations.Count;
		return fitness;
	}

	public override void Regenerate()
	{
		foreach (Population population in m_populations){
			population.Regenerate();
		}
	}

	public override void Regenerate(int idx)
	{
		foreach (Population population in m_populations){
			population.Regenerate(idx);
		}
	}

	public override void GenerateDescendants()
	{
		foreach (Population population in m_populations){
			population.GenerateDescendants();
		}
	}

	public override void RunEpoch()
	{
		foreach (Population population in m_populations){
			population.RunEpoch();
		}
	}
	
	public override void Crossover()
	{
	}
	public override void Mutate()
	{
	}
	public override void Selection()
	{
	}
	public override void Exchange()
	{
	}
	public override void Shuffle()
	{
	}
}
