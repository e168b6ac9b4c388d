/// <summary>
/// Produces cross-section outlines as point arrays behind the Shape2D contract of a point count
/// plus a point list. CircleShape spaces n points evenly on the unit circle counter-clockwise from
/// (1, 0). QuadShape always returns the four axis points whatever count it is given. TrebolShape
/// traces a curve built from the angle and five times the angle, then rescales it so its largest x
/// or y coordinate is 1.
/// </summary>
public class CircleShape : Shape2D
{
    private int m_numberOfVertices;

    public CircleShape(int numberOfVertices)
    {
        m_numberOfVertices = numberOfVertices;
    }

    public override int GetNumberOfPoints()
    {
        return m_numberOfVertices;
    }

    public override UnityEngine.Vector2[] GetPoints()
    {
        // For n = 8 the step is 45 degrees, so the last point sits one step before the first and
        // the outline is not closed by a repeated point.
        float sinInc = 2.0f * UnityEngine.Mathf.PI / m_numberOfVertices;
        UnityEngine.Vector2[] azPoints = new UnityEngine.Vector2[m_numberOfVertices];


        for (int i = 0; i < m_numberOfVertices; i++)
        {
            float angle = i * sinInc;
            azPoints[i] = new UnityEngine.Vector2(UnityEngine.Mathf.Cos(angle), UnityEngine.Mathf.Sin(angle));
        }

        return azPoints;
    }
}

public class QuadShape : Shape2D
{
    /// <summary>
    /// The unused argument keeps the one-int constructor that Activator.CreateInstance is called
    /// with.
    /// </summary>
    public QuadShape(int numberOfVertices)
    {
    }

    public override int GetNumberOfPoints()
    {
        return 4;
    }

    public override UnityEngine.Vector2[] GetPoints()
    {
        UnityEngine.Vector2[] azPoints = new UnityEngine.Vector2[4];


        azPoints[0] = new UnityEngine.Vector2(UnityEngine.Mathf.Cos(0.0f), UnityEngine.Mathf.Sin(0.0f));
        azPoints[1] = new UnityEngine.Vector2(UnityEngine.Mathf.Cos(UnityEngine.Mathf.PI / 2.0f), UnityEngine.Mathf.Sin(UnityEngine.Mathf.PI / 2.0f));
        azPoints[2] = new UnityEngine.Vector2(UnityEngine.Mathf.Cos(UnityEngine.Mathf.PI), UnityEngine.Mathf.Sin(UnityEngine.Mathf.PI));
        azPoints[3] = new UnityEngine.Vector2(UnityEngine.Mathf.Cos((3.0f * UnityEngine.Mathf.PI) / 2.0f), UnityEngine.Mathf.Sin((3.0f * UnityEngine.Mathf.PI) / 2.0f));

        return azPoints;
    }
}


public abstract class Shape2D
{
    public abstract int GetNumberOfPoints();
    public abstract UnityEngine.Vector2[] GetPoints();
}

public class TrebolShape : Shape2D
{
    private int m_numberOfVertices;

    public TrebolShape(int numberOfVertices)
    {
        m_numberOfVertices = numberOfVertices;
    }

    public override int GetNumberOfPoints()
    {
        return m_numberOfVertices;
    }

    public override UnityEngine.Vector2[] GetPoints()
    {
        float sinInc = 2.0f * UnityEngine.Mathf.PI / m_numberOfVertices;
        UnityEngine.Vector2[] azPoints = new UnityEngine.Vector2[m_numberOfVertices];

        // Starting at 0, this tracks the largest x or y over all points, and every point is
        // divided by it.
        float max = 0;

        for (int i = 0; i < m_numberOfVertices; i++)
        {
            float angle = i * sinInc;
            // For n = 4, the angle pi/2 gives (5 - 1, 0) = (4, 0), and the angle 0 gives (0, 4).
            // The max is 4, so these become (1, 0) and (0, 1), and the angle pi gives (0, -1).
            azPoints[i] = new UnityEngine.Vector2(5 * UnityEngine.Mathf.Sin(angle) - UnityEngine.Mathf.Sin(5* angle), 5*UnityEngine.Mathf.Cos(angle) - UnityEngine.Mathf.Cos(5*angle));
            
            if (azPoints[i].x > max)
                max = azPoints[i].x;
            if (azPoints[i].y > max)
                max = azPoints[i].y;
        }

        for (int i = 0; i < m_numberOfVertices; i++)
        {
            azPoints[i] /= max;
        }

        return azPoints;
    }
}
