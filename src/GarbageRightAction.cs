/*
 * Click handler that passes the right garbage action to GameManager.
 */
using UnityEngine;

public class GarbageRightAction : MonoBehaviour
{
    void OnClick()
    {
        GameManager.SetAction(ActionType.GarbageRight);
    }
}
