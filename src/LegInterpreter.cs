/*
 * Builds a leg object by instantiating the m_defaultCompleteLeg prefab and parenting the copy
 * under a new empty GameObject, which is returned through the out parameter; DefaultInterpretation
 * passes a null part.
 */
using UnityEngine;

public class LegInterpreter : MonoBehaviour
{
    public GameObject m_defaultCompleteLeg;

    public void DefaultInterpretation(out GameObject newObject)
    {
        Interpretation(null, out newObject);
    }

    public void Interpretation(Part part, out GameObject newObject)
    {
        // Create body part
        GameObject newLeg = new GameObject("Interpreted leg");

        GameObject interpretedLeg = (GameObject)Instantiate(m_defaultCompleteLeg);

        interpretedLeg.transform.parent = newLeg.transform;

        newObject = newLeg;
    }
}
