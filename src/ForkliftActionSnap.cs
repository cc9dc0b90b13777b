/*
 * Sends the ForkliftSnap action to GameManager on each OnClick.
 */
using UnityEngine;

public class ForkliftActionSnap : MonoBehaviour
{
	void OnClick()
	{
		GameManager.SetAction(ActionType.ForkliftSnap);
	}
}
