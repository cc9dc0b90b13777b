using UnityEngine;

/// <summary>
/// Holds the paths of the scene as child objects and finds them by name.
/// </summary>
public class PathManager : MonoBehaviour
{
    public Path FindPath(string name)
    {
        foreach (Path path in GetComponentsInChildren<Path>(true))
        {
            if (path.gameObject.name == name)
            {
                return path;
            }
        }
        return null;
    }
}
