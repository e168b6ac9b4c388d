/*
 * Reduces a list of modifier nodes to tooth settings: three shape weights, an X scale, averaged
 * offsets and a segment count. One constructor reads every node through LoadModifiers; the other
 * copies an existing tooth and, in OverrideValues, applies only the nodes that directly follow a
 * Joker. Both paths finish in ProcessLoadedValues, which defaults the shape, averages the offsets
 * and folds the segment count into 1 to 3.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tooth
{
    private float m_squareShape;
    private float m_sphereShape;
    private float m_triangleShape;

    private Vector2 m_scale;
    private Vector2 m_offset;

    private int m_segments;
    /// <summary>
    /// How many offset values are summed into each m_offset component, so ProcessLoadedValues can
    /// average them.
    /// </summary>
    private Vector2 m_offsetNodesCounter;
    /// <summary>
    /// True once an OffsetY node is read; without it GetOffsetY ignores m_offset.y.
    /// </summary>
    private bool m_hasOffsetY;

    public Tooth(List<Node> modifiers)
    {
        Initialize();

        LoadModifiers(modifiers);
    }

    /// <summary>
    /// Offsets not touched by a joker keep the original's already averaged value.
    /// </summary>
    public Tooth(Tooth original, List<Node> modifiers)
    {
        Initialize();

        // Copy original values
        m_squareShape = original.m_squareShape;
        m_sphereShape = original.m_sphereShape;
        m_triangleShape = original.m_triangleShape;
        m_scale = original.m_scale;
        m_offset = original.m_offset;
        m_segments = original.m_segments;
        m_hasOffsetY = original.m_hasOffsetY;

        // Override with the modifiers that follow a joker
        OverrideValues(modifiers);
    }

    public float GetOffsetX()
    {
        return m_offset.x;
    }

    public float GetOffsetY()
    {
        if(m_hasOffsetY == true)
            return m_offset.y;
        // Defaults for 1 or 2 segments
        else if(m_segments == 1)
            return 0.5f;

        // Reached for every segment count except one, so 2 and 3 both give 1.0.
        return 1.0f;
    }

    public float GetScaleX()
    {
        return m_scale.x;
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

    private void Initialize()
    {
        m_scale = Vector2.one;
        m_offset = Vector2.zero;
        m_offsetNodesCounter = Vector2.zero;
    }

    private void OverrideValues(List<Node> modifiers)
    {
        bool lockScaleX = false;
        // The copied offsets count as one value each until a joker-driven offset node replaces them.
        m_offsetNodesCounter.Set(1.0f, 1.0f);
        // A Joker arms exactly the next non-Joker node, which then disarms it: in Joker, Sphere,
        // Square only the Sphere applies; Joker, Joker, Sphere still applies the Sphere, and a
        // Joker before ScaleY or an unknown name is spent with no effect.
        bool hasJoker = false;
        bool jokerDefinedShape = false;
        bool jokerDefinedOffsetX = false;
        bool jokerDefinedOffsetY = false;
        bool jokerDefinedSegment = false;

        for (int i = 0; i < modifiers.Count; i++)
        {
            string name = modifiers[i].m_type.m_name;
            if (name == "Joker")
            {
                hasJoker = true;
                continue;
            }
            else if(hasJoker == false)
            {
                continue;
            }
            hasJoker = false;

            if (name == "Sphere" || name == "Square" || name == "Triangle")
            {
                // The first Joker-driven shape clears all three copied weights, so a square-only
                // original plus a Joker Sphere of 0.4 ends with sphere 0.4 and square 0.
                if(jokerDefinedShape == false)
                {
                    m_sphereShape = m_squareShape = m_triangleShape = 0.0f;
                    jokerDefinedShape = true;
                }
            }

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
            else if (name == "ScaleX" && lockScaleX == false)
            {
                // Only the first Joker-driven ScaleX counts; the original's Y scale is kept.
                m_scale.x = modifiers[i].GetValue(0);
                lockScaleX = true;
            }
            else if (name == "OffsetX")
            {
                // Drops the copied X offset and its count of 1, so Joker OffsetX values 0.5 and
                // 0.7 average to 0.6 whatever the original held.
                if(jokerDefinedOffsetX == false)
                {
                    m_offset.x = 0.0f;
                    m_offsetNodesCounter.x = 0.0f;
                    jokerDefinedOffsetX = true;
                }
                m_offset.x += modifiers[i].GetValue(0);
                m_offsetNodesCounter.x++;
            }
            else if (name == "OffsetY")
            {
                if(jokerDefinedOffsetY == false)
                {
                    m_offset.y = 0.0f;
                    m_offsetNodesCounter.y = 0.0f;
                    jokerDefinedOffsetY = true;
                }
                m_offset.y += modifiers[i].GetValue(0);
                m_offsetNodesCounter.y++;
                m_hasOffsetY = true;
            }
            else if (name == "Segment")
            {
                // Joker Segment nodes replace the copied count and then go through the same
                // mapping, so four of them give 2 segments.
                if(jokerDefinedSegment == false)
                {
                    m_segments = 0;
                    jokerDefinedSegment = true;
                }
                m_segments++;
            }
        }

        // Joker-driven offsets are averaged over this pass's nodes; the others divide by one.
        ProcessLoadedValues();
    }

    /// <summary>
    /// Every node counts here: shapes and offsets are summed, only the first ScaleX is kept, and
    /// Joker or other names are skipped.
    /// </summary>
    private void LoadModifiers(List<Node> modifiers)
    {
        // Reset leaves m_offsetNodesCounter alone, so loading relies on Initialize having zeroed
        // it just before.
        Reset();
        bool lockScaleX = false;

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
            else if (name == "ScaleX" && lockScaleX == false)
            {
                m_scale.x = modifiers[i].GetValue(0);
                lockScaleX = true;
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
                m_hasOffsetY = true;
            }
            else if (name == "Segment")
            {
                m_segments++;
            }
        }

        ProcessLoadedValues();
    }

    private void ProcessLoadedValues()
    {
        // Reset shape if missing info
        if (m_sphereShape + m_squareShape + m_triangleShape == 0)
        {
            // Also reached when shape values exist but sum to zero.
            m_squareShape = 1.0f;
        }

        // Verify that we do not divide by zero
        if (m_offsetNodesCounter.x != 0)
            m_offset.x /= m_offsetNodesCounter.x;
        else
            m_offset.x = 0.5f;

        // For Y this 0.5 is never returned, since GetOffsetY reads m_offset.y only when
        // m_hasOffsetY is true.
        if (m_offsetNodesCounter.y != 0)
            m_offset.y /= m_offsetNodesCounter.y;
        else
            m_offset.y = 0.5f;
        
        // 0 becomes 1, 1 to 3 stand, 4 becomes 2 and 5 or more become 1, so counts copied from an
        // original tooth pass through unchanged.
        if (m_segments == 0)
        {
            m_segments = 1;
        }
        else if(m_segments == 4)
        {
            m_segments = 2;
        }
        else if(m_segments > 4)
        {
            m_segments = 1;
        }
    }

    private void Reset()
    {
        m_squareShape = m_sphereShape = m_triangleShape = 0.0f;
        m_scale.Set(1.0f, 1.0f);
        m_offset.Set(0.0f, 0.0f);
        m_segments = 0;
        m_hasOffsetY = false;
    }
}
