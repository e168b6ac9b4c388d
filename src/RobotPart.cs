/*
 * Base for evolved robot parts whose genome is a GEP chromosome; each subclass fills its own
 * NodeFactory in SetFactory and builds its graph in Generate. A part is either made fresh from a
 * gene count, where Create builds a chromosome from the factory, or made from an existing
 * chromosome; both paths set up the factory before Generate runs. ToXML writes the chromosome
 * followed by the graph nodes.
 */
using UnityEngine;
using AForge.Genetic;
using System.Xml;
using System.Collections.Generic;

[System.Serializable]
public abstract class RobotPart : Part
{
    public enum ROBOT_PART_TYPE
    {
        RPT_HEAD,
        RPT_FRAME,
        RPT_ARM,
        RPT_LEG,
        RPT_TORSO,
        RPT_BODY
    }

    public int m_numberOfGenes;
    public List<GraphNode> m_nodes;
    public NodeFactory m_factory;
    public ROBOT_PART_TYPE m_type;

    protected abstract void SetFactory();

    /// <summary>
    /// Indexed by ROBOT_PART_TYPE, so its order must match the enum.
    /// </summary>
    static string[] s_typeNames = { "Head", "Frame", "Arm", "Leg", "Torso", "Body" };

    protected void Create()
    {
        // Needs m_factory to be set first, because the Gene is built from it.
        m_dna = new GEPChromosome(new Gene(m_factory), 1, m_numberOfGenes);
        Generate();
    }

    // Default constructor for serialization
    public RobotPart() : base()
    {
    }

    public RobotPart(int numberOfGenes)
    {
        SetFactory();
        m_numberOfGenes = numberOfGenes;

        Create();
    }

    protected RobotPart(GEPChromosome dna)
    {
        m_dna = (GEPChromosome)dna.Clone();
        m_numberOfGenes = dna.ChromosomeLength;

        SetFactory();

        Generate();
    }

    public string GetPartTypeName()
    {
        return s_typeNames[(int)m_type];
    }

    public override void ToXML(XmlWriter w)
    {
        w.WriteStartElement(GetPartTypeName());

        m_dna.ToXML(w);

        w.WriteStartElement("GraphNodes");

        for (int i = 0; i < m_nodes.Count; i++)
        {
            w.WriteStartElement("LeadNode");
            {
                // The graph node at index 0 is written as an empty LeadNode element, though its
                // modifiers are still written.
                if(i != 0)
                    m_nodes[i].m_lead.ToXml(w);
            
            }
            w.WriteEndElement();

            if (m_nodes[i].m_modifiers.Count > 0)
            {
                w.WriteStartElement("Modifiers");

                for (int j = 0; j < m_nodes[i].m_modifiers.Count; j++)
                {
                    m_nodes[i].m_modifiers[j].ToXml(w);
                }

                w.WriteEndElement();
            }
        }

        w.WriteEndElement();    // Close graph nodes

        w.WriteEndElement();    // Close this part node
    }

    /// <summary>
    /// Index 0 is never counted, and every other graph node needs a lead with a type.
    /// </summary>
    public static int GetNumberOfLeads(List<GraphNode> nodes, string type)
    {
        int n = 0;

        // Skip body
        for(int i = 1; i < nodes.Count; ++i)
        {
            if(nodes[i].m_lead.m_type.m_name == type)
            {
                n++;
            }
        }

        return n;
    }

    public static int GetNumberOfModifiers(GraphNode node, string type)
    {
        int n = 0;

        List<Node> modifiers = node.m_modifiers;

        for(int i = 0; i < modifiers.Count; ++i)
        {
            if(modifiers[i].m_type.m_name == type)
            {
                n++;
            }
        }

        return n;
    }
}
