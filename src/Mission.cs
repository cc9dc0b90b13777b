/*
 * Runs a mission as a sequence of tasks, started one at a time in list order, and drives its UI
 * windows. StartMission starts the first unfinished task and a coroutine that checks the active
 * task every 2 seconds. On success the coroutine stops that task and starts the next; on failure
 * it parks the task in failedTask until ResetTask brings it back. When no task is left, the
 * mission is marked complete, its rewards are applied and saved to PlayerPrefs, and the success
 * window is shown. Texts come from StringTable keys built from the object's name.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Mission : MonoBehaviour {
    public List<Task> tasks = new List<Task>();
    public List<GameObject> successShowGameObjects = new List<GameObject>();
    public List<GameObject> successHideGameObjects = new List<GameObject>();
    public VehicleType unlockVehicle;

    /// <summary>
    /// A failure moves the task from activeTask to failedTask, which pauses the checks, and
    /// ResetTask moves it back.
    /// </summary>
    Task failedTask;
    Task activeTask;
    int activeTaskNumber;
    /// <summary>
    /// activeTaskDisplayed is false until the task window has been shown once for the current task;
    /// ShowTask uses it to hide the reset button on the first showing.
    /// </summary>
    bool activeTaskDisplayed;

    public string title
    {
        // For an object named Mission1 this reads the key Mission1.Title; the other text
        // properties use .Desc, .Successed and .Info.
        get { return StringTable.GetString(gameObject.name + ".Title"); }
    }

    public string description
    {
        get { return StringTable.GetString(gameObject.name + ".Desc"); }
    }

    public string successedText
    {
        get { return StringTable.GetString(gameObject.name + ".Successed"); }
    }

    public string infoText
    {
        get { return StringTable.GetString(gameObject.name + ".Info"); }
    }

    // Use this for initialization
    void Start ()
    {
        foreach (Task t in tasks)
        {
            t.owningMission = this;
        }

        // The component stays disabled until StartMission.
        enabled = false;
    }

    IEnumerator CheckTasks ()
    {	
        while(true)
        {
            yield return new WaitForSeconds(2);
            // While activeTask is null after a failure, the loop keeps waiting without checking
            // anything.
            if (activeTask != null)
            {
                if (activeTask.successed)
                {
                    activeTask.StopTask();
                    activeTask = null;
                    if (StartNextTask())
                    {
                        GameManager.current.ShowTaskWindow();
                    }
                    else
                        break;
                }
                
                // When the success branch has started another task, this checks the new task's
                // failed flag right away.
                if (activeTask.failed)
                {
                    failedTask = activeTask;
                    activeTask = null;
                    GameManager.ShowFailedWindow();
                }
            }
        }

        // Reached only after StartNextTask finds no unfinished task; with no stored flag,
        // Successed is true only when every task reports success.
        if (Successed())
        {
            ExecuteSuccess(true);
            GameManager.ShowSuccessedWindow();
        }
    }

    public void ExecuteSuccess(bool save)
    {
        GameManager.UnlockVehicle(unlockVehicle);

        foreach (GameObject g in successShowGameObjects)
        {
		    g.SetActive(true);
        }

        foreach (GameObject g in successHideGameObjects)
        {
		    g.SetActive(false);
        }

        if (save)
        {
            // The key spelling .Sucessed must match the one read in Successed, or saved progress
            // is not found.
            PlayerPrefs.SetInt(transform.gameObject.name + ".Sucessed", 1);
            PlayerPrefs.Save();
        }
    }

    public bool Successed()
    {
        // A stored 1 counts as complete without looking at the tasks, so a saved mission stays
        // finished across sessions.
        if (PlayerPrefs.GetInt(transform.gameObject.name + ".Sucessed", 0) == 1)
            return true;

        foreach (Task t in tasks)
        {
            if (!t.successed)
            {
                return false;
            }
        }

        return true;
    }

    public void ShowFailed(GameObject window)
    {
        Transform t = window.transform;
        GameManager.ResetTweenScale(t, "Panel/ResetButton");
		GameManager.ResetTweenScale(t, "Panel/Icon");

        UILabel title = t.FindChild("Panel/Title").GetComponent<UILabel>();
        title.text = failedTask.title;
        UILabel label = t.FindChild("Panel/Desc").GetComponent<UILabel>();
        // Uses the failed task's own title and fail text, so failedTask must be set before this
        // window is shown.
        label.text = failedTask.fail;
        window.SetActive(true);
        GameManager.PlayFailSound();
    }

    public void ShowSuccessed(GameObject window)
    {
        Transform t = window.transform;
        GameManager.ResetTweenScale(t, "Panel/UnlockIcon");        
        GameManager.ResetTweenScale(t, "Panel/OkButton");
		GameManager.ResetTweenScale(t, "Panel/Icon");

        UILabel title = t.FindChild("Panel/Title").GetComponent<UILabel>();
        title.text = this.title;
        UILabel label = t.FindChild("Panel/Desc").GetComponent<UILabel>();
        label.text = successedText;

		UISprite icon = t.FindChild("Panel/UnlockIcon").GetComponent<UISprite>();
		switch (unlockVehicle)
        {
            case VehicleType.Flatbed:
            icon.spriteName = "Flatbed-Icon";
            break;
            case VehicleType.Platform:
            icon.spriteName = "Platform-Icon";
            break;
            case VehicleType.Forklift:
            icon.spriteName = "Forklift-Icon";
            break;
            case VehicleType.Flusher:
            icon.spriteName = "Flusher-Icon";
            break;
            case VehicleType.Garbage:
            icon.spriteName = "Garbage-Icon";
            break;
            case VehicleType.RoadCleaner:
            icon.spriteName = "RoadCleaner-Icon";
            break;
        }

        // With VehicleType.None no case above matches and the icon is hidden.
        if (unlockVehicle == VehicleType.None)
        {
            icon.gameObject.SetActive(false);
        }
        else
            icon.gameObject.SetActive(true);

        window.SetActive(true);
        GameManager.PlaySuccessSound();
    }

    public void ResetTask()
    {
        // A failed task takes priority: it becomes active again before the reset, which lets
        // CheckTasks resume on it.
        if (failedTask != null)
        {
            activeTask = failedTask;
            failedTask = null;
            activeTask.ResetTask();
        }
        else if (activeTask != null)
        {
            activeTask.ResetTask();
        }
    }

    public void ShowTask(GameObject window)
    {
        Transform t = window.transform;
        GameManager.ResetTweenScale(t, "Panel/OkButton");
        GameManager.ResetTweenScale(t, "Panel/ResetButton");

        UILabel taskCount = t.FindChild("Panel/Task").GetComponent<UILabel>();
        // activeTaskNumber is the 1-based position of the active task, so for the second of three
        // tasks the format gets 2 and 3.
        taskCount.text = string.Format(StringTable.GetString("Task"), activeTaskNumber, tasks.Count);
        UILabel title = t.FindChild("Panel/Title").GetComponent<UILabel>();
        title.text = activeTask.title;
        UILabel label = t.FindChild("Panel/Desc").GetComponent<UILabel>();
        label.text = activeTask.description;
        // The reset button is hidden on the first showing of a task and shown on later ones; the
        // flag is set right after.
        t.FindChild("Panel/ResetButton").gameObject.SetActive(activeTaskDisplayed);
        activeTaskDisplayed = true;
        window.SetActive(true);
    }

    public void ShowMission(GameObject window)
    {
        Transform t = window.transform;
        GameManager.ResetTweenScale(t, "Panel/AcceptButton");
		GameManager.ResetTweenScale(t, "Panel/Unlock");
        GameManager.ResetTweenScale(t, "Panel/CloseButton");
        t.FindChild("Panel/Unlock").localScale = Vector3.zero;

        UILabel taskLabel = t.FindChild("Panel/Tasks").GetComponent<UILabel>();
        // Picks the key Task.Label1 for a single task and Task.LabelN otherwise.
        taskLabel.text = StringTable.GetString("Task.Label" + (tasks.Count == 1 ? "1" : "N"));
        UILabel title = t.FindChild("Panel/Title").GetComponent<UILabel>();
        title.text = this.title;
        UILabel label = t.FindChild("Panel/Desc").GetComponent<UILabel>();
        label.text = description;

        int idx = 1;
        foreach (Task task in tasks)
        {
            Transform tf = t.FindChild("Panel/Task-" + idx);
            UILabel taskDesc = tf.GetComponent<UILabel>();
            taskDesc.text = ":- " + task.title;
            taskDesc.gameObject.SetActive(true);
            ++idx;
        }

        // The panel has slots Task-1 to Task-3; slots after the last task are hidden, e.g. two
        // tasks leave idx at 3 and hide Task-3.
        for (int i = idx; i <= 3; ++i)
        {
            Transform tf = t.FindChild("Panel/Task-" + i);
            tf.gameObject.SetActive(false);
        }

        GameObject unlockObject = t.FindChild("Panel/Unlock").gameObject;
        if (unlockVehicle != VehicleType.None)
        {
            unlockObject.transform.localScale = Vector3.zero;
            UISprite icon = t.FindChild("Panel/Unlock/Icon").GetComponent<UISprite>();
            switch (unlockVehicle)
            {
            case VehicleType.Flatbed:
                icon.spriteName = "Flatbed-Icon";
                break;
            case VehicleType.Platform:
                icon.spriteName = "Platform-Icon";
                break;
            case VehicleType.Forklift:
                icon.spriteName = "Forklift-Icon";
                break;
            case VehicleType.Flusher:
                icon.spriteName = "Flusher-Icon";
                break;
            case VehicleType.Garbage:
                icon.spriteName = "Garbage-Icon";
                break;
            case VehicleType.RoadCleaner:
                icon.spriteName = "RoadCleaner-Icon";
                break;
        }

            unlockObject.SetActive(true);
        }
        else
        {
            unlockObject.SetActive(false);
        }
        
        window.SetActive(true);
    }

    public void StartMission()
    {
		enabled = true;
        // If every task has already succeeded, nothing starts and no checks run.
        if (StartNextTask())
        {
            StartCoroutine("CheckTasks");
        }
    }

    public void StopMission()
    {
        foreach (Task t in tasks)
        {
            t.StopTask();
        }

        StopCoroutine("CheckTasks");
    }

    public bool StartNextTask()
    {
        // Counts from the start of the list so activeTaskNumber ends as the 1-based index of the
        // first unfinished task, e.g. 2 when only the first task has succeeded.
        activeTaskNumber = 0;

        foreach (Task t in tasks)
        {
            ++activeTaskNumber;

            if (!t.successed)
            {
                activeTaskDisplayed = false;
                activeTask = t;
                t.StartTask();
                return true;
            }
        }

        return false;
    }
}
