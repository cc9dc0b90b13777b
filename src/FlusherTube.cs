/*
 * Passes canal-tagged trigger entries and exits to the flusher as EnterCanal and ExitCanal, using
 * the Canal on that trigger's parent.
 */
using UnityEngine;

public class FlusherTube : MonoBehaviour
{
    public Flusher flusher;


    void OnTriggerEnter(Collider other)
    {
        if (other.isTrigger && other.CompareTag(Tags.Canal))
        {
            Canal canal = other.transform.parent.GetComponent<Canal>();
            flusher.EnterCanal(canal);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.isTrigger && other.CompareTag(Tags.Canal))
        {
            Canal canal = other.transform.parent.GetComponent<Canal>();
            flusher.ExitCanal(canal);
        }
    }
}
