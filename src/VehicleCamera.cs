/*
 * Holds the inspector-set distance and heights for a vehicle camera; it has no behaviour of its
 * own.
 */
using UnityEngine;

public	class    VehicleCamera : MonoBehaviour
{
	public	float	distance	 = 6.88f;
	public	float	height		 = 2.85f;
	public	float	lookAtHeight = 2.15f;
}
