using UnityEngine;

public class Manhole : MonoBehaviour
{
    GameObject canalTrigger;
    Canal canalObject;

    void Start()
    {
        // The parent must have a Canal and a child named "Trigger".
        canalObject = transform.parent.GetComponent<Canal>() as Canal;
        canalTrigger = transform.parent.FindChild("Trigger").gameObject;        
    }

    void OnPick()
    {
        // Only the active canal that is not yet ready opens: the cover hides and the flush trigger
        // appears.
        if (canalObject.activeFlag && !canalObject.readyFlag)
        {
            gameObject.SetActive(false);
            canalTrigger.SetActive(true);

            GameVehicle v = GameManager.FindVehicle(VehicleType.Flusher);
            Flusher f = v.GetComponent<Flusher>() as Flusher;
            f.SetCanal(canalObject);
            GameManager.PlayPickSound();
        }
    }
}
