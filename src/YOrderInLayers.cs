/*
 * Makes sprites lower in the world draw above higher ones by shifting sortingOrder from the y
 * position once at Start. It also keeps a static list of every instance that has a renderer.
 */
using System.Collections.Generic;
using UnityEngine;

public class YOrderInLayers : MonoBehaviour
{
    public static List<YOrderInLayers> all = new List<YOrderInLayers>() ;

    public int baseL;

    public SpriteRenderer sr;

    void Start()
    {
        if (sr == null)
        {
            sr = GetComponent<SpriteRenderer>();
        }
        if (sr != null)
        {
            all.Add(this);
            if (baseL == 0)
            {
                baseL = sr.sortingOrder;
            }
            // The shift is -1000 minus twice y, truncated: y = 3 gives -1006 and y = -2 gives
            // -996. baseL records the order before the shift.
            sr.sortingOrder += -1000 - (int)(transform.position.y*2);
        }
    }

    private void OnDestroy()
    {
        if(sr != null)
        {
            all.Remove(this);
        }
    }
}
