using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary> robot frame part, encoding the body layout (torso, head, arms, legs, neck) in a chromosome
/// </summary>
[System.Serializable]
public class Frame : RobotPart 
{
#region construction
	/// <summary> default creator
	/// </summary>
	public Frame()
		: base()
	{}

	/// <summary> general creator
	/// </summary>
	public Frame (int numberOfGenes)
		: base(numberOfGenes)
	{}

	/// <summary> copy creator
	/// </summary>
	/// <param name="dna"> a chromosome to copy
	/// </param>
	protected Frame(GEPChromosome dna)
		: base(dna)
	{}
#endregion

	/// <summary>
	/// Each node type's ParamNumber sets how many genes follow its symbol. CalculateMaxParameters
	/// must run after every type is registered so that Generate can step through the genes by the
	/// maximum.
	/// </summary>
	protected override void SetFactory()
	{
		
		m_factory = new NodeFactory();
		
		//shapes
		NodeType nt = m_factory.CreateNodeType("Torso");
		nt.ParamNumber = 0;

		nt = m_factory.CreateNodeType("Head");
		nt.ParamNumber = 0;
		
		nt = m_factory.CreateNodeType("Arm");
		nt.ParamNumber = 0;
		
		nt = m_factory.CreateNodeType("Leg");
		nt.ParamNumber = 0;
		
		nt = m_factory.CreateNodeType("Neck");
		nt.ParamNumber = 0;

		nt = m_factory.CreateNodeType("Joker");
		nt.ParamNumber = 1;
		
		nt = m_factory.CreateNodeType("ScaleXY");
		nt.ParamNumber = 1;
		
		
		m_factory.CalculateMaxParameters();		
	}

#region clone
	/// <summary> used by Copy
	/// </summary>
	public override Part CreateNew()
	{
		return new Frame(m_numberOfGenes);
	}
	
	/// <summary> spawns a clone part
	/// </summary>
	public override Part Clone()
	{
		Frame child= new Frame(m_dna);
		child.Fitness=m_fitness;
		
		return child;		
	}

	/// <summary> generates g-expressions from the underlying chromosome via the gep manipulator
	/// </summary>
	public override void Generate()
	{
		m_nodes=new List<GraphNode>();
		AForge.Genetic.IGPGene[] genes=m_dna.Genes;
		
		
		int i=0;
		while (i<genes.Length)
		{
			// Each record starts with a symbol gene; the next ArgumentsCount genes are read as its
			// parameter values.
			Node newNode = m_factory.CreateNode((int)((Gene)genes[i]).m_val);
			for (int j=1;j<=((Gene)genes[i]).ArgumentsCount; j++)
			{
				newNode.SetValue(j-1,((Gene)genes[i+j]).m_val);
			}

			// leads are the body parts, joker and scale nodes modify the previous lead
			switch (newNode.m_type.m_name)
			{
			case "Joker":
			case "ScaleXY":
				// A modifier that comes before any lead has nothing to attach to, so it is
				// dropped.
				if (m_nodes.Count>0)
				{
					m_nodes[m_nodes.Count-1].m_modifiers.Add(newNode);
				}
				break;

			default:
				GraphNode newGraphNode = new GraphNode();
				newGraphNode.m_lead = newNode;
				m_nodes.Add(newGraphNode);
				break;
			}

			// Records have a fixed width of the largest ParamNumber plus one. Here Joker and
			// ScaleXY take 1 parameter, so i advances by 2 even for a parameterless shape.
			i=i+m_factory.GetMaximumParamCount()+1;
		}
	}
#endregion
}
