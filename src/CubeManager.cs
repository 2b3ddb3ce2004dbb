/*
 * Places a dropped cube: of all merge slots, turrets and the ashcan, the one nearest the drop
 * point on the ground plane wins if it lies within dropReach. The ashcan destroys the cube and
 * records a sale; an empty slot takes it, with both links updated; otherwise it stays with its old
 * container. In every case but the sale, a tween slides the cube to its container and unlocks it
 * when done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class CubeManager : MonoBehaviour
{
    public List<ContainerOnMerge> ContainerOnMergeList = new List<ContainerOnMerge>();
    public List<ContainerOnTurret> ContainerOnTurretList = new List<ContainerOnTurret>();
    public Container AshcanContainer;
    public float dropReach = 1.5f;
    public float moveTime = 0.2f;

    // The nearest container within reach takes the cube when empty, and the ashcan sells it.
    // Else the cube goes back. It is unlocked once it stands on its container.
    public void DropCube(Cube cube)
    {
        Vector3 dropPos = cube.transform.position;
        // Ties keep list order: merge slots first, then turrets, then the ashcan.
        Container nearest = ContainerOnMergeList.Concat<Container>(ContainerOnTurretList).Append(AshcanContainer)
            .OrderBy(c => DistanceOnGround(c.transform.position, dropPos)).First();
        if (DistanceOnGround(nearest.transform.position, dropPos) <= dropReach)
        {
            if (nearest == AshcanContainer)
            {
                cube.Container.Cube = null;
                Destroy(cube.gameObject);
                SaveData.SOLD_CUBE.VALUE = true;
                return;
            }
            if (null == nearest.Cube)
            {
                cube.Container.Cube = null;
                nearest.Cube = cube;
                cube.Container = nearest;
            }
        }
        cube.transform.DOMove(cube.Container.transform.position, moveTime).OnComplete(() => cube.Locked = false);
    }

    static float DistanceOnGround(Vector3 a, Vector3 b)
    {
        return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.z - b.z) * (a.z - b.z));
    }
}
