using AForge.Genetic;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

/*
 * This class represents an arm of the robot.
 * 
 * A robot can have up to two arms. In order to make this definition
 * more robust and general, these arms can be attached at the top of 
 * the torso of the robot or on the sides under the attach points 
 * of the arms.
 */
[System.Serializable]
public class Arm : RobotPart {
	
	//-----------------------------------------------
	//Constructors
	
	public Arm(): base(){}
	public Arm (int numberOfGenes): base(numberOfGenes){}
	private Arm (GEPChromosome dna): base(dna){}
	//-----------------------------------------------
	
	//This function is where the general nodes (body parts, operation signals and aggregate values)
	//are defined for the whole structure. Notice that this function is equivalent for the exact
	//same function on the Body part. The difference relies on the GRAMMAR RULES. 
	//Each type of part is defined by a set of grammar rules. The rest of the flow of the algorithm
	//remains the same. Nevertheless, this function is not pure virtual. Thus there is an 
	//implementation for all other classes that inherie from RobotPart. This means that you can 
	//create a new body part with behaviors different from Arm and Body.
	protected override void SetFactory ()
	{
		//Segment refers to an abstraction capable of processing a string of numbers (parameters) 
		//and generate a sorted sequence of letters (body parts).
		m_factory = new NodeFactory();
		// Every Arm node type takes no parameters, so each gene record is one gene long.
		NodeType t;
		t =  m_factory.CreateNodeType("Divide"); 			//-> This allows to change body parts to generate a 3D structure
		t.ParamNumber = 0;
		t =  m_factory.CreateNodeType("Hand"); 			//-> This allows to change body parts to generate a 3D structure
		t.ParamNumber = 0;
		t = m_factory.CreateNodeType("Segment");			//-> Dots a segment in the name of the body part
		t.ParamNumber = 0;
		t = m_factory.CreateNodeType("Sphere");
		t.ParamNumber = 0;
		t = m_factory.CreateNodeType("Triangle");
		t.ParamNumber = 0;
		t = m_factory.CreateNodeType("Square");
		t.ParamNumber = 0;
		// This must run after all types are created, because Generate steps through genes by the
		// maximum parameter count.
		m_factory.CalculateMaxParameters();
	}
	
	public override Part CreateNew()
	{
		return new Arm(m_numberOfGenes);
	}
	
	public override Part Clone()
	{
		Part p = new Arm(m_dna);
		p.Fitness = m_fitness;
		return p;
	}
	
	//This is the specific function to translate the expression tree
	public override void Generate ()
	{
		m_nodes = new List<GraphNode>();
		IGPGene[] genes = m_dna.Genes;
		int i=0;
		while (i < genes.Length)
		{
			// The gene value is cast to int and used as the node type index in the factory.
			Node node = m_factory.CreateNode((int)((Gene)genes[i]).m_val);
			for(int k=1; k <= ((Gene)genes[i]).ArgumentsCount; k++)
			{
				// Parameters are read from the genes right after the type gene; a type whose
				// argument count reaches past the array end would fail here.
				node.SetValue(k-1, ((Gene)genes[i+k]).m_val);
			}
			//Everything other than Divide and Hand is a modifier added to the last part data structure made
			switch (node.m_type.m_name)
			{
				//--------------------------------------------
				case "Divide":
				case "Hand":
				//--------------------------------------------
				{
					GraphNode aux = new GraphNode();
					aux.m_lead = node;
					m_nodes.Add(aux);
					break;
				}
				//--------------------------------------------
				default:
					// Modifiers that come before any Divide or Hand have no part to attach to and
					// are dropped.
					if(m_nodes.Count > 0)
						m_nodes[m_nodes.Count-1].m_modifiers.Add(node);
					break;
				//--------------------------------------------
			}
			// Every record takes the maximum parameter count plus one gene, whatever the node's
			// own count is, so records stay aligned at fixed offsets.
			i+=m_factory.GetMaximumParamCount()+1;
		}
	}
			
}
