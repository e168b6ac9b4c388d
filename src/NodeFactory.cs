/*
 * Keeps a registry of node types, each reachable by list index or by name, and builds nodes from
 * it. The constructor registers a parameterless "default" type at index 0 before any other.
 * Callers set ParamNumber on the types they create and then call CalculateMaxParameters, since the
 * stored maximum is only updated there.
 */
using UnityEngine;
using AForge.Genetic;
using System.Collections.Generic;
using System;

public class NodeFactory
{
    private List<NodeType> m_types;
    private Dictionary<string, int> m_names;
    private int m_maxParamCount;

    // Default constructor
    public NodeFactory()
    {
        m_types = new List<NodeType>();
        m_names = new Dictionary<string, int>();

        NodeType defaultNode = CreateNodeType("default"); // We don't need it now so it will act as a default node
        defaultNode.ParamNumber = 0;
    }

    public Node CreateNode(string typeName)
    {
        // An unregistered name throws KeyNotFoundException.
        NodeType type = m_types[m_names[typeName]];
        return new Node(type);
    }

    public Node CreateNode(int id)
    {
        return new Node(m_types[id]);
    }

    public NodeType CreateNodeType(string typeName)
    {
        // A repeated name returns the existing type instead of adding another.
        if (m_names.ContainsKey(typeName) == false)
        {
            NodeType node = new NodeType();
            node.m_name = typeName;
            m_types.Add(node);
            m_names[typeName] = m_types.Count - 1;
        }

        return m_types[m_names[typeName]];
    }

    public NodeType GetNodeType(int id)
    {
        return m_types[id];
    }

    public int GetNodeId(string name)
    {
        if (m_names.ContainsKey(name))
            return m_names[name];

        return -1;
    }

    public void CalculateMaxParameters()
    {
        m_maxParamCount = 0;
        for(int i = 0; i < m_types.Count; ++i)
        {
            m_maxParamCount = Mathf.Max(m_maxParamCount, m_types[i].ParamNumber);
        }
    }

    public int GetMaximumParamCount()
    {
        return m_maxParamCount;
    }

    public int CreateNewFunction()
    {
        // Unity's integer Range excludes the maximum, so this yields any index from 0 to Count-1,
        // the default type included.
        return UnityEngine.Random.Range(0, m_types.Count); ;
    }
}
