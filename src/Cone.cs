/*
 * Tells its ConeTask when it is hit by a collider whose direct parent carries a GameVehicle;
 * coneTask must be assigned first.
 */
using UnityEngine;
using System;

public class Cone : StorableObject
{
    [NonSerialized]
    public ConeTask coneTask;

	void OnCollisionEnter(Collision collision)
	{
        Transform parent = collision.collider.transform.parent;
        if (parent != null && parent.GetComponent<GameVehicle>() != null) {
            coneTask.HandleConeCollision();
        }
    }
}
