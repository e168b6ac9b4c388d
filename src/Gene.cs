/*
 * Implements AForge's IGPGene for genetic programming trees. A gene is either a function, whose
 * m_val holds a node-type id from the NodeFactory, or a terminal, whose m_val is a random constant
 * in [0,1). The factory supplies the argument count for each function. Random generation picks a
 * terminal one time in four, and clones and new genes share the same factory.
 */
using UnityEngine;
using AForge;
using AForge.Genetic;

public class Gene : IGPGene {
	
	public NodeFactory m_factory;
	private GPGeneType m_type;
	public float m_val;
	
	/// <summary>
	/// Static and shared by every gene; AForge's ThreadSafeRandom allows use from several threads.
	/// </summary>
	public static ThreadSafeRandom rand = new ThreadSafeRandom();
	
	public GPGeneType GeneType {
		get { return m_type; }
	}
	
	public int ArgumentsCount {
		// m_val is cast back to int to look up the node type; terminals take no arguments.
		get { return ( m_type == GPGeneType.Terminal ) ? 0 : m_factory.GetNodeType((int)m_val).ParamNumber ; }
	}
	
	public int MaxArgumentsCount {
		get { return m_factory.GetMaximumParamCount(); }
	}
	
	public Gene(NodeFactory factory) {
		m_factory = factory;
	}
	
	public override string ToString() {
		if(m_type == GPGeneType.Function) {
			return m_factory.GetNodeType((int)m_val).m_name;
		}			
		else {
			return m_val.ToString();
		}					
	}
	
	public IGPGene Clone() {
		return new Gene(m_factory) { m_type = m_type, m_val = m_val };
	}
	
	public void Generate() {
		Generate((rand.Next(4) == 3 ) ? GPGeneType.Terminal : GPGeneType.Function);
	}
	
	public void Generate(GPGeneType type) {
		m_type = type;
		m_val = (type == GPGeneType.Function) ? m_factory.CreateNewFunction() : (float)rand.NextDouble();
	}
	
	public IGPGene CreateNew() {
		Gene gene = new Gene(m_factory);
		gene.Generate();
		return gene;
	}
	
	public IGPGene CreateNew(GPGeneType type) {
		Gene gene = new Gene(m_factory);
		gene.Generate(type);
		return gene;
	}
	
}
