/*
 * Cube state: its flags and the container it stands on.
 */
using UnityEngine;

public class Cube : MonoBehaviour
{
    public bool Locked { get; set; }
    public bool Draging { get; set; }
    public Container Container { get; set; }
}
