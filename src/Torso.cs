using System;
using AForge.Genetic;

/// <summary>
/// Torso part; its factory holds only the default type and a parameterless Torso type.
/// </summary>
[Serializable()]
public class Torso : RobotPart
{
    // Default constructor for serialization
    public Torso() : base()
    {
    }

    public Torso(int numberOfGenes) : base(numberOfGenes)
    {
    }

    private Torso(GEPChromosome dna) : base(dna)
    {
    }

    protected override void SetFactory()
    {
        m_factory = new NodeFactory();
        NodeType defaultNode = m_factory.CreateNodeType("Torso"); // We don't need it now so it will act as a default node
        defaultNode.ParamNumber = 0;

        m_factory.CalculateMaxParameters();
    }

    public override Part CreateNew()
    {
        return new Torso(m_numberOfGenes);
    }
    public override Part Clone()
    {
        // Fitness is copied explicitly; the chromosome clone does not carry it.
        return new Torso(m_dna) { Fitness = m_fitness };
    }

    public override void Generate()
    {
    }
}
