/*
 * Pairs one lead node with the modifier nodes attached to it.
 */
using System.Collections.Generic;

public class GraphNode
{
    public Node m_lead;
    public List<Node> m_modifiers;

    public GraphNode()
    {
        m_modifiers = new List<Node>();
    }
}
