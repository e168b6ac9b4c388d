using AForge.Genetic;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

/*
 * This class represents the body of the robot.
 * The robot must have a body in order to exist.
 * The body has a set of attach points in order to
 * accommodate the rest of body parts.
 */
[System.Serializable]
public class Body : RobotPart{
	
	//-----------------------------------------------
	//Constructors
	
	public Body (): base(){}
	public Body (int numberOfGenes): base(numberOfGenes){}
	protected Body (GEPChromosome dna): base(dna){}
	//-----------------------------------------------
	
	//This function is where the general nodes (body parts, operation signals and aggregate values)
	//are defined for the whole structure. Notice that this function is equivalent for the exact
	//same function on the Arm part. The difference relies on the GRAMMAR RULES. 
	//Each type of part is defined by a set of grammar rules. The rest of the flow of the algorithm
	//remains the same. Nevertheless, this function is not pure virtual. Thus there is an 
	//implementation for all other classes that inherit from RobotPart. This means that you can 
	//create a new body part with behaviors different from Arm and Body.
	protected override void SetFactory ()
	{
		//Segment refers to an abstraction capable of processing a string of numbers (parameters) 
		//and generate a sorted sequence of letters (body parts).
		m_factory = new NodeFactory();

		// Joker and ScaleXY take one parameter, so the maximum is 1 and every record here is two
		// genes long, even for nodes that need none.
		NodeType t;
		t =  m_factory.CreateNodeType("Head"); 			//-> This allows to change body parts to generate a 3D structure
		t.ParamNumber = 0;
		t =  m_factory.CreateNodeType("Arm");
		t.ParamNumber = 0;
		t =  m_factory.CreateNodeType("Leg");
		t.ParamNumber = 0;
		t =  m_factory.CreateNodeType("Neck");
		t.ParamNumber = 0;
		t =  m_factory.CreateNodeType("Joker");
		t.ParamNumber = 1;
		t =  m_factory.CreateNodeType("ScaleXY");		//-> This allows to change the scale of the part
		t.ParamNumber = 1;
		t = m_factory.CreateNodeType("Segment");		//-> Dots a segment in the name of the body part
		t.ParamNumber = 0;
		t = m_factory.CreateNodeType("TorsoX");			//-> Dots a torso in the name of the body part
		t.ParamNumber = 0;
		t = m_factory.CreateNodeType("TorsoY");			//-> Dots a torso in the name of the body part
		t.ParamNumber = 0;
		t = m_factory.CreateNodeType("TorsoZ");			//-> Dots a torso in the name of the body part
		t.ParamNumber = 0;
		t = m_factory.CreateNodeType("HandX");
		t.ParamNumber = 0;
		t = m_factory.CreateNodeType("HandY");
		t.ParamNumber = 0;
		t = m_factory.CreateNodeType("ArmX");
		t.ParamNumber = 0;
		t = m_factory.CreateNodeType("ArmY");
		t.ParamNumber = 0;
		t = m_factory.CreateNodeType("ArmZ");
		t.ParamNumber = 0;
		t = m_factory.CreateNodeType("Joint");			//-> Dots a joint in the name of the body part
		t.ParamNumber = 0;
		
		// This must run after all types are created, because Generate steps through genes by the
		// maximum parameter count.
		m_factory.CalculateMaxParameters();
	}
	
	public override Part CreateNew()
	{
		return new Body(m_numberOfGenes);
	}
	
	public override Part Clone()
	{
		Part p = new Body(m_dna);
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
				// The parameter gene follows the type gene directly; a one-parameter type in the
				// last gene slot would read past the array end.
				node.SetValue(k-1, ((Gene)genes[i+k]).m_val);
			}
			//Joker, ScaleXY and Segment will always be modifiers added to the last part data structure made
			switch (node.m_type.m_name)
			{
				// Only these three types become modifiers; every other type, including the torso,
				// arm and joint variants, starts a new part.
				case "Joker":
				case "ScaleXY":
				case "Segment":
					// A modifier that comes before any lead part is dropped.
					if(m_nodes.Count > 0)
						m_nodes[m_nodes.Count-1].m_modifiers.Add(node);
					break;
				default:
				//--------------------------------------------
				{
					GraphNode aux = new GraphNode();
					aux.m_lead = node;
					m_nodes.Add(aux);
					break;
				}
				//--------------------------------------------
			}
			// With a maximum of 1 the reader moves two genes per record; ten genes give five
			// nodes, and a parameter gene is never read as a type.
			i+=m_factory.GetMaximumParamCount()+1;
		}
	}
}
