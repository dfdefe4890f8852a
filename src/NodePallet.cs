/*
 * Collects every SelectNode in the scene at Start and hands out placements from their counts.
 * TryToPlace uses the first entry whose nodeObject has a component of the requested type that can
 * still place. An amm of -1 means unlimited, and a positive amm is decremented, with the entry
 * deactivated when it reaches 0.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NodePallet : MonoBehaviour
{
    public SelectNode[] nodePallet;

    void Start()
    {
        nodePallet = FindObjectsOfType<SelectNode>();
    }

    public bool TryToPlace<nodeType>(out SelectNode sn)
    {
        foreach(var s in nodePallet)
        {
            if (s.nodeObject.GetComponent<nodeType>() != null)
            {
                sn = s;
                // Example: amm 1 becomes 0, its text updates, the entry deactivates, and the call
                // returns true. On the next call that entry is skipped, and the search moves on to
                // later matches or returns false.
                if (s.amm == -1 || s.amm > 0)
                {
                    if (s.amm > 0)
                    {
                        s.amm--;
                        s.UpdateAmmText();
                    }
                    if (s.amm <= 0 && s.amm != -1)
                    {
                        s.DeActivate();
                    }
                    return true;
                }
                else if (s.amm < 0)
                {
                    s.DeActivate();
                }
            }
        }
        // sn is set as soon as a type matches, but ends up null if no entry could place.
        sn = null;
        return false;
    }
}
