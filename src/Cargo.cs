/*
 * Lets a physics cargo be carried by parenting it to another transform. Attach turns off
 * collisions between the carrier's colliders and the cargo's, reparents the cargo and makes it
 * kinematic. Dettach undoes each step and returns the cargo to the parent it had at Start. The
 * carrier's collider array is kept between the two calls so that exactly those pairs get restored.
 * HasContact combines a forklift flag with a contact that OnCollisionStay refreshes and that
 * lapses one second after the last touch.
 */
using UnityEngine;

public class Cargo : StorableObject
{
    bool contact;
    float contactTime;
    bool forkliftFlag;

    Transform cargoParent;
    Transform cargoTransform;
	Rigidbody cargoBody;
	Collider[] cargoColliders;

    Collider[] attachmentColliders;

    public Collider[] colliders
    {
        get {
            return cargoColliders;
        }
    }

    /// <summary>
    /// True whenever the parent differs from the one recorded at Start, whoever changed it.
    /// </summary>
    public bool attached
    {
        get {
            return cargoTransform.parent != cargoParent;
        }
    }

    public Transform initialParent
    {
        get {
            return cargoParent;
        }
    }
    
    /// <summary>
    /// True when forward is within about 25.8 degrees of world up, since acos(0.9) is about 25.8
    /// degrees.
    /// </summary>
    public bool straight
    {
        get {
            float cosa = Vector3.Dot(cargoTransform.forward, Vector3.up);
            return cosa >= 0.9f;
        }
    }

    void Start()
    {
        cargoParent = transform.parent;
		cargoTransform = transform;
		cargoBody = rigidbody;
		cargoColliders = transform.GetComponentsInChildren<Collider>();
    }

	void OnCollisionStay(Collision collisionInfo)
	{
        contactTime = Time.time;
        contact = true;
    }
    
    public void SetForkliftFlag(bool flag)
    {
        forkliftFlag = flag;
    }

    public bool HasContact()
    {
        // Example: the last collision was at 10.0 s and the query comes at 11.2 s; 10.2 > 10.0, so
        // contact clears unless the forklift flag is set.
        if (Time.time - 1.0f > contactTime) {
            contact = false;
        }
        return forkliftFlag || contact;  // return true if forklift is contacted
    }

    public void Attach(Transform attachment, Collider[] colliders, bool snap)
    {
        // Already on this attachment means nothing to do; otherwise the previous carrier is
        // released first so its ignored collisions are restored.
        if (cargoTransform.parent != attachment) {
            Dettach();

            attachmentColliders = colliders;
            
            // ignore collisions with others
            foreach (Collider attachmentCollider in attachmentColliders) {
            	foreach (Collider cargoCollider in cargoColliders) {
			        // Skips pairs where the same collider appears in both arrays.
			        if (attachmentCollider != cargoCollider) {
                        Physics.IgnoreCollision(attachmentCollider, cargoCollider, true);
                    }
                }
            }

            cargoTransform.parent = attachment;

            // Snap puts the cargo at the attachment's origin and orientation; without it the cargo
            // keeps its world pose under the new parent.
            if (snap) {
                cargoTransform.localPosition = Vector3.zero;
                cargoTransform.localRotation = Quaternion.identity;
            }

    		// Kinematic with no interpolation, so the body follows its parent instead of being
    		// simulated.
    		cargoBody.isKinematic = true;
            cargoBody.interpolation = RigidbodyInterpolation.None;
        }
	}

    public void Attach(Transform attachment)
    {
        if (cargoTransform.parent != attachment) {
            Dettach();

            // This overload takes every collider under the attachment and never snaps.
            attachmentColliders = attachment.GetComponentsInChildren<Collider>();
            
            // ignore collisions with others
            foreach (Collider attachmentCollider in attachmentColliders) {
            	foreach (Collider cargoCollider in cargoColliders) {
			        if (attachmentCollider != cargoCollider) {
                        Physics.IgnoreCollision(attachmentCollider, cargoCollider, true);
                    }
                }
            }

            cargoTransform.parent = attachment;

    		cargoBody.isKinematic = true;
            cargoBody.interpolation = RigidbodyInterpolation.None;
        }
	}

	public void Dettach()
	{
		// Does nothing when the cargo is already under its initial parent.
		if (cargoTransform.parent != cargoParent) {
            // restore collisions with others
            foreach (Collider attachmentCollider in attachmentColliders) {
	            foreach (Collider cargoCollider in cargoColliders) {
			        if (attachmentCollider != cargoCollider) {
                        Physics.IgnoreCollision(attachmentCollider, cargoCollider, false);
                    }
                }
            }
            attachmentColliders = null;

            cargoTransform.parent = cargoParent;

            // Back to simulated physics, with interpolation for smooth motion.
            cargoBody.isKinematic = false;
            cargoBody.interpolation = RigidbodyInterpolation.Interpolate;
        }
	}
}
