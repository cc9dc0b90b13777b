/*
 * On pick, opens the manhole of its parent Canal while that canal is active and not yet ready: it
 * hides itself, activates the sibling Trigger object and hands the canal to the flusher vehicle.
 */
using UnityEngine;

public class Manhole : MonoBehaviour
{
    GameObject canalTrigger;
    Canal canal;

    void Start()
    {
        canal = transform.parent.GetComponent<Canal>();
        canalTrigger = transform.parent.FindChild("Trigger").gameObject;        
    }

    void OnPick()
    {
        if (canal.activeFlag && !canal.readyFlag)
        {
            gameObject.SetActive(false);
            canalTrigger.SetActive(true);

            GameVehicle vehicle = GameManager.FindVehicle(VehicleType.Flusher);
            Flusher flusher = vehicle.GetComponent<Flusher>();
            flusher.SetCanal(canal);
            GameManager.PlayPickSound();
        }
    }
}
