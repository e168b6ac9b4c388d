using UnityEngine;
using System.Collections.Generic;

using AForge.Genetic;

/// <summary> robot head part, encoding the head's shape and features in a chromosome
/// </summary>
[System.Serializable]
public class Head : RobotPart 
{
#region construction
	/// <summary> default creator
	/// </summary>
	public Head()
		: base()
	{}

	/// <summary> general creator
	/// </summary>
	public Head (int numberOfGenes)
		: base(numberOfGenes)
	{}

	/// <summary> copy creator
	/// </summary>
	/// <param name="dna"> a chromosome to copy
	/// </param>
	protected Head(GEPChromosome dna)
		: base(dna)
	{}
#endregion

	/// <summary>
	/// The largest ParamNumber here is 1, so Generate reads every record as two genes.
	/// </summary>
	protected override void SetFactory()
	{
		// set up node type dictionary
		
		m_factory = new NodeFactory();
		
		//shapes
		NodeType nt = m_factory.CreateNodeType("Sphere");
		nt.ParamNumber = 1;

		nt = m_factory.CreateNodeType("Triangle");
		nt.ParamNumber = 1;
		
		nt = m_factory.CreateNodeType("Square");
		nt.ParamNumber = 1;
		
		//parts
		nt = m_factory.CreateNodeType("Eye");
		nt.ParamNumber = 0;

		nt = m_factory.CreateNodeType("Pupil");
		nt.ParamNumber = 0;
		
		nt = m_factory.CreateNodeType("Antennae");
		nt.ParamNumber = 0;
		
		nt = m_factory.CreateNodeType("Ear");
		nt.ParamNumber = 0;
		
		nt = m_factory.CreateNodeType("Mouth");
		nt.ParamNumber = 1;
		
		// control
		
		nt = m_factory.CreateNodeType("Joker");
		nt.ParamNumber = 0;
		
		// modifiers
		
		nt = m_factory.CreateNodeType("Segment");
		nt.ParamNumber = 1;
		
		nt = m_factory.CreateNodeType("ScaleX");
		nt.ParamNumber = 1;
		
		nt = m_factory.CreateNodeType("ScaleY");
		nt.ParamNumber = 1;
		
		nt = m_factory.CreateNodeType("OffsetY");
		nt.ParamNumber = 1;
		
		nt = m_factory.CreateNodeType("OffsetX");
		nt.ParamNumber = 1;
		
		nt = m_factory.CreateNodeType("Flip");
		nt.ParamNumber = 0;

		nt = m_factory.CreateNodeType("HeadShapeX");
		nt.ParamNumber = 0;

		nt = m_factory.CreateNodeType("HeadShapeY");
		nt.ParamNumber = 0;

		nt = m_factory.CreateNodeType("HeadShapeZ");
		nt.ParamNumber = 0;
		
		m_factory.CalculateMaxParameters();		
	}

#region clone
	/// <summary> used by Copy
	/// </summary>
	public override Part CreateNew()
	{
		return new Head(m_numberOfGenes);
	}
	
	/// <summary> spawns a clone part
	/// </summary>
	public override Part Clone()
	{
		Head child= new Head(m_dna);
		child.Fitness=m_fitness;
		
		return child;		
	}

	/// <summary> generates g-expressions from the underlying chromosome via the gep manipulator
	/// </summary>
	public override void Generate()
	{
		m_nodes=new List<GraphNode>();
		IGPGene[] genes=m_dna.Genes;
		
		// A placeholder group with a null lead collects modifiers that appear before the first
		// feature or shape. This means the default case below always has a node to attach to.
		// Readers of m_nodes must allow a null m_lead in the first entry.
		GraphNode n = new GraphNode();
		n.m_lead = null;
		m_nodes.Add(n);
	
		int i=0;
		while (i<genes.Length)
		{
			Node newNode = m_factory.CreateNode((int)((Gene)genes[i]).m_val);
			for (int j=1;j<=((Gene)genes[i]).ArgumentsCount; j++)
			{
				newNode.SetValue(j-1,((Gene)genes[i+j]).m_val);
			}

			// leads are head features and head shapes, everything else modifies the previous lead
			switch (newNode.m_type.m_name)
			{
			case "Eye":
			case "Pupil":
			case "Antennae":
			case "Ear":
			case "Mouth":
			case "HeadShapeX":
			case "HeadShapeY":
			case "HeadShapeZ":
				GraphNode newGraphNode = new GraphNode(); 
				newGraphNode.m_lead = newNode;
				m_nodes.Add(newGraphNode);
				break;

			default:
				m_nodes[m_nodes.Count-1].m_modifiers.Add(newNode);
				break;
			}

			// The step is a fixed width. A parameterless type still uses two genes, and the second
			// is ignored.
			i=i+m_factory.GetMaximumParamCount()+1;
		}
	}
#endregion
}
