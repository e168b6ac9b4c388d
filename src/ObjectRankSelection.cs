/// <summary>
/// Rank selection sorts the parts and draws size clones, where sort position rather than fitness
/// sets each part's chance, and then replaces the list with the draws.
/// </summary>
public class ObjectRankSelection : IObjectSelection
{
	private static AForge.ThreadSafeRandom rand = new AForge.ThreadSafeRandom();
	
	public ObjectRankSelection() {}
	public void ApplySelection(System.Collections.Generic.List<Part> parts, int size)
	{
		System.Collections.Generic.List<Part> newParts = new System.Collections.Generic.List<Part>();
		
		int len = parts.Count;
		
		parts.Sort();
		
		// The rank weights len, len-1, ..., 1 add up to len(len+1)/2. For len=3 that is 6.
		double maxSum = (double)(len * (len + 1)) / 2;
		
		double[] rouletteValues = new double[len];
		double prevRoulette = 0;
		// The first sorted part gets weight len and the last gets 1. For len=3 the cumulative
		// bounds come out as 0.5, 0.833 and 1.0.
		for (int i = 0, piecesWeight = len; i < len; ++i, --piecesWeight)
		{
			prevRoulette += (double)piecesWeight / maxSum;
			rouletteValues[i] = prevRoulette;
		}
	
		for (int i = 0; i < size; i++)
		{
			double rnd = rand.NextDouble();
			// The first bound at or above rnd picks the part.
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
