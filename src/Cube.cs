/*
 * Registers every Cube in a static list along with the largest and smallest sizes. It checks for a
 * win by walking from the largest cube through cubes whose size is one less each step, and each
 * one must sit under the largest cube's transform. Reaching the smallest size calls GM.gM.Win.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cube : MonoBehaviour
{
    public int size = 6;
    public Cube topCube;
    public static float[] topCubeOffset = new float[] {6, 5, 1.6f, 1.4f, 1, 0.5f};
    public static int largest;
    public static int smallest;
    public static List<Cube> cubes = new List<Cube>();
    void Start()
    {
        if (topCube == null)
        {
            topCube = this;
        }
        Invoke("LateStart", 0.1f);
        cubes.Add(this);
    }

    void OnDestroy()
    {
        cubes.Remove(this);
    }

    /// <summary>
    /// Returns the direct child Cube with the smallest size, or this cube when it has no Cube
    /// children. The 999999 starting value stays above 100 only when no child was found.
    /// </summary>
    public Cube GetTopCube()
    {
        int lowestSize = 999999;
        int lowestIndx = 999999;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).GetComponent<Cube>() != null)
            {
                if (transform.GetChild(i).GetComponent<Cube>().size < lowestSize)
                {
                    lowestSize = transform.GetChild(i).GetComponent<Cube>().size;
                    lowestIndx = i;
                }
            }

        }
        if (lowestSize > 100)
        {
            return this;
        }
        else
        {
            return transform.GetChild(lowestIndx).GetComponent<Cube>();
        }

    }

    /// <summary>
    /// Returns the first registered cube whose size is exactly one less than c's; for a size-6 cube
    /// this is the first size-5 cube, or null.
    /// </summary>
    public Cube Get1UpCube(Cube c)
    {
        for (int i = 0; i < cubes.Count; i++)
        {
            if (cubes[i].size == c.size - 1)
            {
                return cubes[i];
            }
        }
        return null;
    }

    public void CheckIfWin()
    {
        if (size != largest)
        {
            return;
        }
        // Only the largest cube starts the walk.
        IttrUp(this, this);
    }

    void IttrUp(Cube last, Cube largestCube)
    {
        // IsChildOf accepts descendants at any depth. With sizes 6, 5 and 4 all nested under the
        // 6, the walk goes 6, 5, 4 and wins at 4 if 4 is the smallest.
        if (last.Get1UpCube(last) != null &&last.Get1UpCube(last).transform.IsChildOf(largestCube.transform))
        {
            if (last.Get1UpCube(last).size == smallest)
            {
                GM.gM.Win();
            }
            else
            {
                IttrUp(Get1UpCube(last), largestCube);
            }
            print(last.size);
        }
    }

    /// <summary>
    /// Runs 0.1 seconds after Start and folds this cube's size into the static extremes.
    /// </summary>
    void LateStart()
    {
        if (largest < size)
        {
            largest = size;
        }
        if (smallest > size)
        {
            smallest = size;
        }
    }
}
