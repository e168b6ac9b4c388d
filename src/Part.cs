using UnityEngine;

/*
 * This class represents an abstract part of a robot.
 * It is the base of a series of classes that represent 
 * the individuals out of which the genetic algorithm 
 * can built new specimens or change old ones.
 */
public abstract class Part: System.IComparable {

	protected GEPChromosome m_dna;	//This chromosome represents the expression tree of the individual
	protected int m_fitness;	//This value shows how good the fitness function assigned to the individual
	//This function creates the part based on it's chromosome. it's elements match the amount of genes in the chromosome
	public abstract void Generate ();
	//This function creates a new individual with random genetic material
	public abstract Part CreateNew ();
	//This function creates a perfect copy of the individual
	public abstract Part Clone ();
	
	public abstract void ToXML (System.Xml.XmlWriter w);
	
	//-------------------------------------------------------------------------
	protected Part() {}
	
	
	//This function operates a cutting and recombination operation between two parts.
	//This means, both people build offspring by mixing chunks of their own genetic 
	//material, while keeping the rest unaltered.
	public void Crossover (Part other)
	{
		// Both chromosomes are changed by the exchange, so both parts must rebuild their node
		// lists.
		m_dna.Crossover(other.Dna);
		Generate();
		other.Generate();
		return;
	}
	
	//This function sufferers one random mutation based on a percentage
	public void Mutate ()
	{
		m_dna.Mutate();
		Generate();
		return;
	}
	
	public GEPChromosome Dna
	{
		get {return m_dna;}
	}
	public int Fitness
	{
		// Unset or non-positive fitness reads as 1, so no individual ever has a fitness below 1.
		get {return m_fitness > 0 ? m_fitness : 1;}
		// Stored fitness is clamped to 1..100; 150 becomes 100 and -5 becomes 1.
		set {m_fitness = Mathf.Min(100, Mathf.Max(1, value));}
	}
		
	public int CompareTo (object o)
	{
		int fitness = ((Part)o).Fitness;
		// Higher fitness sorts first, so sorting a list of parts puts the best individual at index
		// 0.
		return this.Fitness == fitness ? 0 : this.Fitness < fitness ? 1 : -1;
	}

}
