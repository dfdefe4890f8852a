/*
 * Holds a reference to a Brain for other components to read.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public Brain brain;
}
