using UnityEngine;
using System;
using System.Globalization;
using System.Xml;

public class Node
{
    public NodeType m_type;
    public float[] m_values;

    public Node()
    {

    }

    /// <summary>
    /// Value array length follows the type's parameter count at this moment.
    /// </summary>
    public Node(NodeType type)
    {
        m_type = type;
        m_values = new float[type.ParamNumber];
    }

    public void SetValue(int idx, float val)
    {
        m_values[idx] = val;
    }

    /// <summary>
    /// Stored values are in 0..1 and are mapped into the type's range, e.g. 0.5 with range 0..1
    /// stays 0.5.
    /// </summary>
    public float GetValue(int idx)
    {
        return m_type.CalculateArgValue(idx, m_values[idx]);
    }

    /// <summary>
    /// Writes parameters as mapped values, with a decimal point whatever the locale, joined by
    /// commas; nodes with no parameters get no Parameters attribute.
    /// </summary>
    public void ToXml(XmlWriter w)
    {
        w.WriteStartElement("Node");
        w.WriteAttributeString("Type", m_type.m_name);

        if (m_values.Length > 0)
        {
            string line = String.Empty;
            for (int i = 0; i < m_values.Length - 1; i++)
            {
                line += GetValue(i).ToString(CultureInfo.InvariantCulture) + ",";
            }

            line += GetValue(m_values.Length - 1).ToString(CultureInfo.InvariantCulture);

            w.WriteAttributeString("Parameters", line);
        }


        w.WriteEndElement();
    }
}
