/// <summary>
/// Fitness-proportional selection draws size clones from parts and then replaces the list with
/// them.
/// </summary>
public class ObjectRouletteWheelSelection : IObjectSelection
{
	private static AForge.ThreadSafeRandom rand = new AForge.ThreadSafeRandom();
	
	public ObjectRouletteWheelSelection() {}
	public void ApplySelection(System.Collections.Generic.List<Part> parts, int size)
	{
		System.Collections.Generic.List<Part> newParts = new System.Collections.Generic.List<Part>();
		
		int len = parts.Count;
		
		// The sum normalises each fitness into a share of the wheel.
		double fitnessSum = 0;
		foreach (Part part in parts){
			fitnessSum += part.Fitness;
		}
		
		double[] rouletteValues = new double[len];
		double prevRoulette = 0;
		int val = 0;
		// The bounds are cumulative in list order. For fitnesses 1 and 3 the sum is 4, so the
		// bounds are 0.25 and 1.0.
		foreach (Part part in parts){
			prevRoulette += part.Fitness / fitnessSum;
			rouletteValues[val++] = prevRoulette;
		}

		for (int i = 0; i < size; i++)
		{
			// With fitnesses 1 and 3, an rnd of 0.1 picks part 0 and an rnd of 0.6 picks part 1.
			double rnd = rand.NextDouble();
			for (int j = 0; j < len; ++j)
			{
				if (rnd <= rouletteValues[j]){
					newParts.Add(parts[j].Clone());
					break;
				}
			}
		}
		
		parts.Clear();
		parts.AddRange(newParts);
	}
}
