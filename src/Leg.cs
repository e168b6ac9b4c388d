using System;
using AForge.Genetic;

[Serializable()]
public class Leg : RobotPart
{
    // Default constructor for serialization
    public Leg() : base()
    {
    }

    public Leg(int numberOfGenes) : base(numberOfGenes)
    {
    }

    private Leg(GEPChromosome dna) : base(dna)
    {
    }

    /// <summary>
    /// The factory has only the built-in default type plus a parameterless Stub, so every node
    /// drawn for a leg carries no values.
    /// </summary>
    protected override void SetFactory()
    {
        m_factory = new NodeFactory();
        NodeType defaultNode = m_factory.CreateNodeType("Stub"); // We don't need it now so it will act as a default node
        defaultNode.ParamNumber = 0;

        m_factory.CalculateMaxParameters();
    }

    public override Part CreateNew()
    {
        return new Leg(m_numberOfGenes);
    }
    public override Part Clone()
    {
        // Fitness is carried over because the copied chromosome alone does not hold it.
        return new Leg(m_dna) {Fitness = m_fitness};
    }

    public override void Generate()
    {
    }
}
