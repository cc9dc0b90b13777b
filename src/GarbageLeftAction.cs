/*
 * Click handler that passes the left garbage action to GameManager.
 */
using UnityEngine;

public class GarbageLeftAction : MonoBehaviour
{
    void OnClick()
    {
        GameManager.SetAction(ActionType.GarbageLeft);
    }
}
