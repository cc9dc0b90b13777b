/*
 * Forwards a click on this object to GameManager as the flatbed action.
 */
using UnityEngine;

public class FlatbedAction : MonoBehaviour
{
    void OnClick()
    {
        GameManager.SetAction(ActionType.Flatbed);
    }
}
