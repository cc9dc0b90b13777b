using UnityEngine;

/// <summary>
/// Object whose world pose can be stored and put back; Reset brings it back to the stored pose.
/// </summary>
public class StorableObject : MonoBehaviour
{
    Vector3 storedPosition;
    Quaternion storedRotation;
    bool stored = false;

    public Vector3 position
    {
        get { return transform.position; }
    }

    public void Store()
    {
        storedPosition = transform.position;
        storedRotation = transform.rotation;
        stored = true;
    }

    public void Restore()
    {
        if (!stored) return;

        Rigidbody body = rigidbody;
        if (body != null)
        {
            body.position = storedPosition;
            body.rotation = storedRotation;
            if (!body.isKinematic)
            {
                body.velocity = Vector3.zero;
                body.angularVelocity = Vector3.zero;
            }
        }
        transform.position = storedPosition;
        transform.rotation = storedRotation;
    }

    public virtual void Reset()
    {
        Restore();
    }
}
