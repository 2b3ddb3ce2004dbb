/*
 * Slots holding one cube each; the two kinds differ only by type.
 */
using UnityEngine;

public class Container : MonoBehaviour
{
    public Cube Cube { get; set; }
}

public class ContainerOnTurret : Container
{
}

public class ContainerOnMerge : Container
{
}
