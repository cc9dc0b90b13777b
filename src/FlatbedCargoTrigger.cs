/*
 * Detects cargo entering the flatbed's cargo trigger and adds it to the flatbed's list, after
 * making this trigger ignore the flatbed's own colliders.
 */
using UnityEngine;

public class FlatbedCargoTrigger : MonoBehaviour
{
    public Flatbed flatbed;

    void Start()
    {
        Collider[] colliders = flatbed.GetComponentsInChildren<Collider>();
        foreach (Collider collider in colliders)
        {
            if (collider != base.collider)
            {
                Physics.IgnoreCollision(collider, base.collider, true);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!other.isTrigger)
        {
            Transform parentTransform = other.transform.parent;
            // Only solid colliders whose parent has a non-kinematic rigidbody and a Cargo
            // component count; the Cargo is taken from that parent.
            if (parentTransform != null && parentTransform.rigidbody != null && !parentTransform.rigidbody.isKinematic)
            {
                Cargo cargo = parentTransform.GetComponent<Cargo>();
                if (cargo != null)
                {
                    flatbed.AppendCargo(cargo);
                }
            }
        }
    }
}
