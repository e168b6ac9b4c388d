using System.Xml;
using AForge;
using AForge.Genetic;

/// <summary> multigenic chromosome of gene expression programming. Each gene is a head of
/// m_headLength symbols, functions or terminals, then a tail of m_headLength*(n-1)+1 terminals,
/// where n is the most arguments a function takes, so any head can be read to its end. The genes
/// lie one after another in m_genes; with a head of one symbol each gene is one record of n+1
/// symbols: a type symbol, then its parameter symbols.
/// </summary>
public class GEPChromosome : IChromosome
{
	/// <summary> chance that Crossover cuts at one point rather than two
	/// </summary>
	public static double m_oneToTwoPointRatio;
	/// <summary> chance that Mutate makes an insertion sequence transposition
	/// </summary>
	public static double m_transposeISRatio;
	/// <summary> chance that Mutate makes a root transposition
	/// </summary>
	public static double m_transposeRootRatio;

	private static ThreadSafeRandom s_rand = new ThreadSafeRandom();

	private IGPGene[] m_genes;
	private int m_headLength;
	private int m_geneLength;
	private int m_genesCount;
	private double m_fitness;

#region construction
	/// <summary> makes genesCount random genes from the ancestor's symbol set
	/// </summary>
	public GEPChromosome(IGPGene ancestor, int headLength, int genesCount)
	{
		m_headLength = headLength;
		m_genesCount = genesCount;
		m_geneLength = headLength + headLength * (ancestor.MaxArgumentsCount - 1) + 1;
		m_genes = new IGPGene[m_geneLength * genesCount];
		for (int i = 0; i < m_genes.Length; i++)
		{
			m_genes[i] = IsHead(i) ? ancestor.CreateNew() : ancestor.CreateNew(GPGeneType.Terminal);
		}
	}

	/// <summary> copy creator, every symbol is cloned
	/// </summary>
	private GEPChromosome(GEPChromosome source)
	{
		m_headLength = source.m_headLength;
		m_geneLength = source.m_geneLength;
		m_genesCount = source.m_genesCount;
		m_fitness = source.m_fitness;
		m_genes = new IGPGene[source.m_genes.Length];
		for (int i = 0; i < m_genes.Length; i++)
		{
			m_genes[i] = source.m_genes[i].Clone();
		}
	}

	public IChromosome Clone()
	{
		return new GEPChromosome(this);
	}
#endregion

	/// <summary> all the symbols in order
	/// </summary>
	public IGPGene[] Genes
	{
		get { return m_genes; }
	}

	/// <summary> the number of genes, so a new chromosome of the same shape can be made from it
	/// </summary>
	public int ChromosomeLength
	{
		get { return m_genesCount; }
	}

	public double Fitness
	{
		get { return m_fitness; }
	}

	private bool IsHead(int position)
	{
		return position % m_geneLength < m_headLength;
	}

#region operators
	/// <summary> one change: a transposition by the static ratios, otherwise one symbol redrawn, any
	/// symbol in a head and a terminal in a tail
	/// </summary>
	public void Mutate()
	{
		double r = s_rand.NextDouble();
		if (r < m_transposeISRatio)
		{
			TransposeIS();
		}
		else if (r < m_transposeISRatio + m_transposeRootRatio)
		{
			TransposeRoot();
		}
		else
		{
			int i = s_rand.Next(m_genes.Length);
			if (IsHead(i))
				m_genes[i].Generate();
			else
				m_genes[i].Generate(GPGeneType.Terminal);
		}
	}

	/// <summary> copies a run of 1 to m_headLength-1 symbols from anywhere into a random gene's head
	/// after its root. A head of one symbol has no place after its root, so it stays as it is.
	/// </summary>
	private void TransposeIS()
	{
		if (m_headLength < 2)
			return;
		int length = 1 + s_rand.Next(m_headLength - 1);
		int source = s_rand.Next(m_genes.Length - length + 1);
		int head = s_rand.Next(m_genesCount) * m_geneLength;
		InsertIntoHead(source, length, head, head + 1 + s_rand.Next(m_headLength - 1));
	}

	/// <summary> from a random place in a random gene's head, finds the next function and copies a
	/// run of the head starting there to the gene's root. A head without a function stays as it is.
	/// </summary>
	private void TransposeRoot()
	{
		int head = s_rand.Next(m_genesCount) * m_geneLength;
		int end = head + m_headLength;
		int start = head + s_rand.Next(m_headLength);
		while (start < end && m_genes[start].GeneType != GPGeneType.Function)
		{
			start++;
		}
		if (start == end)
			return;
		InsertIntoHead(start, 1 + s_rand.Next(end - start), head, head);
	}

	/// <summary> inserts copies of length symbols from source at target, which lies in the head that
	/// starts at head; the head's later symbols move down and those pushed past its end are lost, so
	/// the tail is never touched
	/// </summary>
	private void InsertIntoHead(int source, int length, int head, int target)
	{
		IGPGene[] run = new IGPGene[length];
		for (int k = 0; k < length; k++)
		{
			run[k] = m_genes[source + k].Clone();
		}
		int end = head + m_headLength;
		for (int i = end - 1; i >= target + length; i--)
		{
			m_genes[i] = m_genes[i - length];
		}
		for (int k = 0; k < length && target + k < end; k++)
		{
			m_genes[target + k] = run[k];
		}
	}

	/// <summary> swaps the symbols after one cut point, or between two, with the pair; both change.
	/// The symbols keep their places, so heads and tails stay where they were.
	/// </summary>
	public void Crossover(GEPChromosome pair)
	{
		int start;
		int end;
		if (s_rand.NextDouble() < m_oneToTwoPointRatio)
		{
			start = 1 + s_rand.Next(m_genes.Length - 1);
			end = m_genes.Length;
		}
		else
		{
			start = s_rand.Next(m_genes.Length + 1);
			end = s_rand.Next(m_genes.Length + 1);
			if (start > end)
			{
				int t = start;
				start = end;
				end = t;
			}
		}
		for (int i = start; i < end; i++)
		{
			IGPGene t = m_genes[i];
			m_genes[i] = pair.m_genes[i];
			pair.m_genes[i] = t;
		}
	}
#endregion

	/// <summary> writes the symbols, separated by spaces, in a Chromosome element
	/// </summary>
	public void ToXML(XmlWriter w)
	{
		string[] symbols = new string[m_genes.Length];
		for (int i = 0; i < m_genes.Length; i++)
		{
			symbols[i] = m_genes[i].ToString();
		}
		w.WriteElementString("Chromosome", string.Join(" ", symbols));
	}
}
