/*
 * Holds a node type's name, parameter count and per-parameter range for mapping stored values.
 */
using UnityEngine;

public class NodeType
{
    private int m_paramNumber;
    public string m_name;
    private float[] m_minValues;
    private float[] m_maxValues;

    public NodeType()
    {

    }

    public static void Populate(float[] arr, float val)
    {
        for(int i = 0; i < arr.Length; ++i)
        {
            arr[i] = val;
        }
    }

    public int ParamNumber
    {
        get
        {
            return m_paramNumber;
        }
        // Setting the count replaces both range arrays, so every parameter gets the range 0 to 1
        // again.
        set
        {
            m_paramNumber = value;
            m_minValues = new float[value];
            m_maxValues = new float[value];
            Populate(m_minValues, 0.0f);
            Populate(m_maxValues, 1.0f);
        }
    }

    public string GetName()
    {
        return m_name;
    }

    /// <summary>
    /// Linear map from 0..1 onto the range: with min 2 and max 6, 0.5 gives 4; with the default
    /// range the value comes back unchanged.
    /// </summary>
    public float CalculateArgValue(int idx, float fvalue)
    {
        return fvalue * (m_maxValues[idx] - m_minValues[idx]) + m_minValues[idx];
    }
}
