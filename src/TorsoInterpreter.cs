/*
 * Builds a torso object by instantiating the m_torsoSquare0 prefab and parenting the copy under a
 * new empty GameObject returned through the out parameter; DefaultInterpretation passes a null
 * part.
 */
using UnityEngine;

public class TorsoInterpreter : MonoBehaviour
{
    public GameObject m_torsoSquare0;

    public void DefaultInterpretation(out GameObject newObject)
    {
        Interpretation(null, out newObject);
    }

    public void Interpretation(Part part, out GameObject newObject)
    {
        // Create body part
        GameObject newTorso = new GameObject("Interpreted torso");

        GameObject interpretedTorso = (GameObject)Instantiate(m_torsoSquare0);

        interpretedTorso.transform.parent = newTorso.transform;

        newObject = newTorso;
    }
}
