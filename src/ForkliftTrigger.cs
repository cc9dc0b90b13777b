/*
 * Stops downward lift while any non-trigger collider is inside this trigger. Start makes the
 * trigger ignore collisions with the forklift's own colliders.
 */
using UnityEngine;

public class ForkliftTrigger : MonoBehaviour
{
    public Forklift forklift;

    void Start()
	{
		Collider[] colliders = forklift.GetComponentsInChildren<Collider>();
		foreach (Collider collider in colliders) 
		{
			if (collider != this.collider)
			{
				Physics.IgnoreCollision(collider, this.collider, true);
			}
		}
	}

	void OnTriggerEnter(Collider other) 
	{	
		if (!other.isTrigger) 
		{	
		  	forklift.StopLift();
		}
	}

	void OnTriggerStay(Collider other) 
	{
	    if (!other.isTrigger) 
		{
		  	forklift.StopLift();
		}
	}
}
