/*
 * Chooses the forklift's cargo: a Cargo-tagged collider inside the trigger sets it when none is
 * held, and one of the held cargo's colliders leaving clears it.
 */
using UnityEngine;

public class ForkliftCargoTrigger : MonoBehaviour 
{
    public Forklift forklift;

    private void SetCargo(Collider other)
    {
	    if (forklift.GetCargo() == null && other.tag == Tags.Cargo)
	    {		
		    // Looks up Cargo on the collider's parent, so a tagged collider needs a parent.
		    Cargo cargo = other.transform.parent.GetComponent<Cargo>();
		    if (cargo != null)
		    {
				forklift.SetCargo(cargo);				
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		SetCargo(other);
	}

	void OnTriggerStay(Collider other)
	{
		SetCargo(other);
	}
	
	void OnTriggerExit(Collider other)
	{
		Cargo cargo = forklift.GetCargo();		
		if (cargo != null && other.tag == Tags.Cargo)
		{			
			foreach (Collider collider in cargo.colliders)
			{
			 	if (collider == other) 
                {
                    forklift.SetCargo(null);
                    break;
                }
			}
		}

	}
}
