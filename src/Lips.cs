/*
 * Reduces a list of modifier nodes to lip settings: three shape weights, X and Y scale, averaged
 * offsets, a segment count, a flip flag and a joker count. The constructor runs Initialize and
 * then LoadModifiers, which resets the fields, folds in each node by its type name and ends in
 * ProcessLoadedValues to apply defaults and normalise the counts. The getters only read those
 * results.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lips
{
    /// <summary>
    /// Divisor for the raw Segment count in integer division: 3 to 5 Segment nodes give 1 and 6 to
    /// 8 give 2.
    /// </summary>
    private const int SEGMENT_DIVIDER = 3;

    private float m_squareShape;
    private float m_sphereShape;
    private float m_triangleShape;

    private Vector2 m_scale;
    private Vector2 m_offset;
    /// <summary>
    /// How many OffsetX and OffsetY nodes were summed into m_offset, so each axis can be averaged.
    /// </summary>
    private Vector2 m_offsetNodesCounter;

    private int m_segments;
    private int m_jokers;
    /// <summary>
    /// Raw Flip count while loading, then 1 or 0 after ProcessLoadedValues.
    /// </summary>
    private int m_flip;

    /// <summary>
    /// Set by the first ScaleX or ScaleY node, so later ones of the same axis are skipped.
    /// </summary>
    private bool m_scaleXDefined;
    private bool m_scaleYDefined;


    public Lips(List<Node> modifiers)
    {
        Initialize();

        LoadModifiers(modifiers);
    }

    public float GetOffsetX()
    {
        return m_offset.x;
    }

    public float GetOffsetY()
    {
        return m_offset.y;
    }

    public float GetScaleX()
    {
        return m_scale.x;
    }

    public float GetScaleY()
    {
        return m_scale.y;
    }

    public float GetSquareShape()
    {
        return m_squareShape;
    }

    public float GetTriangleShape()
    {
        return m_triangleShape;
    }

    public float GetSphereShape()
    {
        return m_sphereShape;
    }

    public int GetNumberOfSegments()
    {
        return m_segments;
    }

    public bool GetFlip()
    {
        return m_flip == 1;
    }

    public int GetNumberOfJokers()
    {
        return m_jokers;
    }

    /// <summary>
    /// Shapes and offsets are summed, Joker, Segment and Flip nodes are counted, and unlisted names
    /// are skipped; each shape, scale and offset node needs at least one parameter for GetValue(0).
    /// </summary>
    private void LoadModifiers(List<Node> modifiers)
    {
        Reset();

        for (int i = 0; i < modifiers.Count; i++)
        {
            string name = modifiers[i].m_type.m_name;

            if (name == "Sphere")
            {
                m_sphereShape += modifiers[i].GetValue(0);
            }
            else if (name == "Square")
            {
                m_squareShape += modifiers[i].GetValue(0);
            }
            else if (name == "Triangle")
            {
                m_triangleShape += modifiers[i].GetValue(0);
            }
            else if (name == "ScaleX" && m_scaleXDefined == false)
            {
                m_scale.x = modifiers[i].GetValue(0);
                m_scaleXDefined = true;
            }
            else if (name == "ScaleY" && m_scaleYDefined == false)
            {
                m_scale.y = modifiers[i].GetValue(0);
                m_scaleYDefined = true;
            }
            else if (name == "OffsetX")
            {
                m_offset.x += modifiers[i].GetValue(0);
                m_offsetNodesCounter.x++;
            }
            else if (name == "OffsetY")
            {
                m_offset.y += modifiers[i].GetValue(0);
                m_offsetNodesCounter.y++;
            }
            else if (name == "Joker")
            {
                m_jokers++;
            }
            else if (name == "Segment")
            {
                m_segments++;
            }
            else if (name == "Flip")
            {
                m_flip++;
            }
        }

        ProcessLoadedValues();
    }

    private void ProcessLoadedValues()
    {
        // Reset shape if missing info
        if(m_sphereShape + m_squareShape + m_triangleShape == 0)
        {
            // Also reached when shape nodes exist but their values sum to zero.
            m_squareShape = 1.0f;
        }

        // Verify that we do not divide by zero
        if(m_offsetNodesCounter.x != 0)
            m_offset.x /= m_offsetNodesCounter.x;
        else
            m_offset.x = 0.5f;

        // Each axis is averaged over its own node count: two nodes of 0.2 and 0.6 give 0.4, and no
        // nodes give 0.5.
        if (m_offsetNodesCounter.y != 0)
            m_offset.y /= m_offsetNodesCounter.y;
        else
            m_offset.y = 0.5f;

        m_segments /= SEGMENT_DIVIDER;

        // Quotients of 0 to 2 stand; 9 to 11 Segment nodes give 3 and become 1, and 12 or more
        // become 0.
        if(m_segments == 3)
        {
            m_segments = 1;
        }
        else if (m_segments > 3)
        {
            m_segments = 0;
        }

        // One to five Flip nodes turn flipping on; zero, or six and more, leave it off.
        if (m_flip > 0 && m_flip < 6)
            m_flip = 1;
        else
            m_flip = 0;
    }

    private void Initialize()
    {
        m_scale = Vector2.one;
        m_offset = Vector2.zero;
        m_offsetNodesCounter = Vector2.zero;
    }

    private void Reset()
    {
        m_scale.Set(1.0f, 1.0f);
        m_offset.Set(0.0f, 0.0f);
        m_offsetNodesCounter.Set(0.0f, 0.0f);
        m_squareShape = m_sphereShape = m_triangleShape = 0.0f;
        m_segments = 0;
        m_flip = 0;
        m_jokers = 0;
        m_scaleXDefined = m_scaleYDefined = false;
    }
}
