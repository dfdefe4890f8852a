/*
 * Gives the material a random hue offset between -range and range.
 */
using UnityEngine;

public class RandomHue : MonoBehaviour
{
    [SerializeField] float range = 1;
    void Start()
    {
        // The seed comes from the position, so a given position always gets the same hue. For
        // example, x 1.25 and y 2 give 12 + 18 = 30.
        System.Random ran = new System.Random((int)(transform.position.x * 10) + (int)(transform.position.y * 9));
        GetComponent<Renderer>().material.SetVector("_HSLAAdjust", new Vector4(((float)ran.NextDouble() - 0.5f) * range * 2, 0, 0, 0));
    }

}
