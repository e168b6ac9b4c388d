/*
 * Checks the genetics on their own, with no screen loaded: how a Head's genes decode into graph
 * nodes, how node parameters are written to XML, how a Tooth copy keeps its offsets, that
 * crossover and mutation keep each chromosome's shape, and how PartPopulation and the selection
 * methods choose parts. The helpers compare genes by type and value text, check the rule that the
 * tail of each gene holds only terminals, and build one-gene heads of given fitness. Some tests
 * set static ratios on Population and GEPChromosome, and those stay set for the tests that run
 * after them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using AForge.Genetic;
using Xunit;

public class GeneticsTests
{
	/// <summary>
	/// A gene as its type and value text, so genes can be compared by content even after crossover
	/// has moved the objects.
	/// </summary>
	static string Symbol(IGPGene g)
	{
		return g.GeneType + ":" + ((Gene)g).m_val;
	}

	/// <summary>
	/// Genes come in blocks of geneLength, and every position from headLength on within a block
	/// must be a terminal; with blocks of 5 and head 4, positions 4, 9, 14 and so on are checked.
	/// </summary>
	static void AssertShape(GEPChromosome c, int length, int headLength, int geneLength)
	{
		Assert.Equal(length, c.Genes.Length);
		for (int i = 0; i < length; i++)
			if (i % geneLength >= headLength)
				Assert.Equal(GPGeneType.Terminal, c.Genes[i].GeneType);
	}

	/// <summary>
	/// One single-gene head per fitness value, in the order given.
	/// </summary>
	static List<Part> Heads(params int[] fitness)
	{
		return fitness.Select(f => { Part p = new Head(1); p.Fitness = f; return p; }).ToList();
	}

	[Fact]
	public void NewHeadNodesDecodeFromItsGenes()
	{
		Head head = new Head(60);
		IGPGene[] genes = head.Dna.Genes;
		List<Node> nodes = new List<Node>();
		// Each graph node gives its lead, if any, and then its modifiers, the order in which they
		// should match the gene records.
		foreach (GraphNode g in head.m_nodes)
		{
			if (g.m_lead != null)
				nodes.Add(g.m_lead);
			nodes.AddRange(g.m_modifiers);
		}

		// One record of two symbols per gene: the type, then its parameter.
		Assert.Equal(120, genes.Length);
		Assert.Equal(60, nodes.Count);
		for (int r = 0; r < 60; r++)
		{
			Gene type = (Gene)genes[2 * r];
			Assert.Equal(head.m_factory.GetNodeType((int)type.m_val).m_name, nodes[r].m_type.m_name);
			// Only types that take one argument have their parameter checked against the node's
			// first value.
			if (type.ArgumentsCount == 1)
				Assert.Equal(((Gene)genes[2 * r + 1]).m_val, nodes[r].m_values[0]);
		}
		// More than five distinct node types, so the decoding does not fall onto a single type.
		Assert.True(nodes.Select(n => n.m_type.m_name).Distinct().Count() > 5);
	}

	[Fact]
	public void TheWidestTypeSetsTheRecordAndParametersSaveWithADecimalPoint()
	{
		NodeFactory factory = new NodeFactory();
		factory.CreateNodeType("Sphere").ParamNumber = 1;
		factory.CreateNodeType("Wide").ParamNumber = 3;
		// The widest type has three parameters, so the factory's maximum is 3.
		factory.CalculateMaxParameters();
		Assert.Equal(3, factory.GetMaximumParamCount());

		Node node = factory.CreateNode("Wide");
		node.SetValue(0, 0.5f);
		node.SetValue(1, 0.25f);
		node.SetValue(2, 1f);
		StringWriter text = new StringWriter();
		CultureInfo culture = CultureInfo.CurrentCulture;
		// German culture writes 0.5 as "0,5", so the assertion only passes if ToXml writes numbers
		// with a decimal point whatever the current culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			using (XmlWriter w = XmlWriter.Create(text))
				node.ToXml(w);
		}
		finally
		{
			// Restored in finally, so a failure cannot leave later tests running under de-DE.
			CultureInfo.CurrentCulture = culture;
		}
		Assert.Contains("Parameters=\"0.5,0.25,1\"", text.ToString());
	}

	[Fact]
	public void AToothCopyKeepsItsOffsetsUnlessAJokerSetsThem()
	{
		// The teeth read their mouth's modifiers.
		Head head = new Head(1);
		Tooth original = new Tooth(ModelTests.Nodes(head, 0.2f, new[] { "Mouth", "OffsetX" })[0].m_modifiers);
		// OffsetX comes from the 0.2 modifier; OffsetY, with no modifier, reads 0.5.
		Assert.Equal(0.2f, original.GetOffsetX(), 5);
		Assert.Equal(0.5f, original.GetOffsetY(), 5);

		// The copy keeps the original's OffsetX of 0.2, and only OffsetY, set through the Joker,
		// changes to 0.3.
		Tooth copy = new Tooth(original, ModelTests.Nodes(head, 0.3f, new[] { "Mouth", "Joker", "OffsetY" })[0].m_modifiers);
		Assert.Equal(0.2f, copy.GetOffsetX(), 5);
		Assert.Equal(0.3f, copy.GetOffsetY(), 5);
	}

	[Fact]
	public void CrossoverAndMutateKeepLengthAndHeadTailRule()
	{
		// Both are static, so these ratios stay set for the tests that run afterwards.
		Population.OnePointRatio = 0.5;
		Population.SetMutationRatios(0.2, 0.4);
		Assert.Equal(0.2, GEPChromosome.m_transposeISRatio);
		Assert.Equal(0.4, GEPChromosome.m_transposeRootRatio);

		Head a = new Head(60), b = new Head(60);
		Body body = new Body(200), other = new Body(200);
		// A longer head, so the transpositions have room to work.
		GEPChromosome c = new GEPChromosome(new Gene(a.m_factory), 4, 10);
		int crossed = 0, mutated = 0;
		for (int k = 0; k < 300; k++)
		{
			string[] sa = a.Dna.Genes.Select(Symbol).ToArray(), sb = b.Dna.Genes.Select(Symbol).ToArray();
			a.Crossover(b);
			for (int i = 0; i < sa.Length; i++)
			{
				string na = Symbol(a.Dna.Genes[i]), nb = Symbol(b.Dna.Genes[i]);
				// Every position either keeps both symbols or swaps them between a and b:
				// crossover only exchanges genes, it never makes new ones.
				Assert.True((na == sa[i] && nb == sb[i]) || (na == sb[i] && nb == sa[i]));
			}
			if (!a.Dna.Genes.Select(Symbol).SequenceEqual(sa))
				crossed++;
			a.Mutate();
			body.Crossover(other);
			body.Mutate();
			string[] sc = c.Genes.Select(Symbol).ToArray();
			c.Mutate();
			if (!c.Genes.Select(Symbol).SequenceEqual(sc))
				mutated++;

			// Heads of 60 genes give 120 symbols and bodies of 200 give 400, each in blocks of 2
			// with head length 1.
			AssertShape(a.Dna, 120, 1, 2);
			AssertShape(b.Dna, 120, 1, 2);
			AssertShape(body.Dna, 400, 1, 2);
			AssertShape(other.Dna, 400, 1, 2);
			AssertShape(c, 50, 4, 5);
		}
		// More than 200 of the 300 rounds must change something, so neither crossover nor mutation
		// quietly does nothing.
		Assert.True(crossed > 200);
		Assert.True(mutated > 200);
	}

	[Fact]
	public void RunEpochOnTenPartsGivesTenPartsAndKeepsTheProtected()
	{
		PartPopulation pop = new PartPopulation(10, new Head(60), SELECTION_METHOD.RANK);
		for (int i = 0; i < 10; i++)
			pop[i].Fitness = 100;
		// The least fit would not be picked by rank selection, which copies whatever it picks.
		Part p2 = pop[2], p7 = pop[7];
		p2.Fitness = 1;
		p7.Fitness = 1;
		// The protected parts are the ones expected to come through RunEpoch as the same objects.
		pop.ProtectPart(2);
		pop.ProtectPart(7);

		pop.RunEpoch();

		List<Part> parts = Enumerable.Range(0, 10).Select(i => pop[i]).ToList();
		// Indexes stop at 10, so the epoch did not grow the population.
		Assert.Throws<ArgumentOutOfRangeException>(() => pop[10]);
		// Compared by reference, so a copy with equal content does not count.
		Assert.Contains(p2, parts, ReferenceEqualityComparer.Instance);
		Assert.Contains(p7, parts, ReferenceEqualityComparer.Instance);

		// A population under ten, here under six, keeps its size through an epoch.
		PartPopulation small = new PartPopulation(5, new Head(60), SELECTION_METHOD.RANK);
		small.RunEpoch();
		Assert.NotNull(small[4]);
		// Five parts in, five parts out: index 5 is out of range after the epoch.
		Assert.Throws<ArgumentOutOfRangeException>(() => small[5]);
	}

	[Fact]
	public void EachSelectionMethodFollowsItsRule()
	{
		List<Part> parts = Heads(30, 100, 10, 70, 50, 90, 20, 80, 40, 60);
		Population.ConvertSelectionMethod(SELECTION_METHOD.ELITE).ApplySelection(parts, 3);
		// Elite keeps the three fittest, in falling order.
		Assert.Equal(new[] { 100, 90, 80 }, parts.Select(p => p.Fitness));

		// One part of fitness 100 among nine of 1: rank gives it 10/55 of the picks, roulette
		// 100/109.
		parts = Heads(1, 1, 1, 1, 100, 1, 1, 1, 1, 1);
		Population.ConvertSelectionMethod(SELECTION_METHOD.RANK).ApplySelection(parts, 2000);
		Assert.Equal(2000, parts.Count);
		double best = parts.Count(p => p.Fitness == 100) / 2000.0;
		// 10/55 ≈ 0.18; the range of 0.13 to 0.24 leaves room for chance over 2000 picks.
		Assert.InRange(best, 0.13, 0.24);

		parts = Heads(1, 1, 1, 1, 100, 1, 1, 1, 1, 1);
		Population.ConvertSelectionMethod(SELECTION_METHOD.ROULETTE).ApplySelection(parts, 2000);
		Assert.Equal(2000, parts.Count);
		best = parts.Count(p => p.Fitness == 100) / 2000.0;
		// 100/109 ≈ 0.92, so anything above 0.85 passes.
		Assert.True(best > 0.85);
	}
}
