// The example's scene builder: a crossroad with traffic lights over the paths Path-A and Path-B,
// and a billboard beside it.
using UnityEngine;
using System.Collections.Generic;

public static partial class SceneBuilder
{
    static void BuildStreet()
    {
        GameObject crossroad = new GameObject("Crossroad");
        // The crossroad is centred at (−80, 0, 150), and every post and the billboard are placed
        // relative to it.
        crossroad.transform.position = new Vector3(-80, 0, 150);
        Transform t = crossroad.transform;
        // side A runs along z, side B along x; each has a light at two corners
        Transform lightsA = Child(t, "Lights-A", Vector3.zero).transform;
        // Each side's two posts stand at opposite corners, 6 m out on both axes. Side A uses
        // (6,−6) and (−6,6), and side B the other two corners.
        TrafficLightPost(lightsA, "Light-A1", new Vector3(6, 0, -6));
        TrafficLightPost(lightsA, "Light-A2", new Vector3(-6, 0, 6));
        Transform lightsB = Child(t, "Lights-B", Vector3.zero).transform;
        TrafficLightPost(lightsB, "Light-B1", new Vector3(-6, 0, -6));
        TrafficLightPost(lightsB, "Light-B2", new Vector3(6, 0, 6));

        TrafficLight trafficLight = crossroad.AddComponent<TrafficLight>();
        // The light groups and the path names are given in parallel lists: lightsA goes with
        // Path-A and lightsB with Path-B.
        trafficLight.trafficLightAList = new List<Transform> { lightsA };
        trafficLight.trafficPathAList = new List<string> { "Path-A" };
        trafficLight.trafficLightBList = new List<Transform> { lightsB };
        trafficLight.trafficPathBList = new List<string> { "Path-B" };
        // Side A is the one that starts in its initial light state.
        trafficLight.initialLightType = TrafficLight.LightType.A;

        GameObject billboard = Child(t, "Billboard", new Vector3(12, 0, 12));
        Material material = new Material();
        material.name = "Billboards";
        material.mainTexture = new Texture();
        Billboard board = billboard.AddComponent<Billboard>();
        board.material = material;
        // The billboard selects column 2, row 1 of its material's image.
        board.imageColumnIndex = 2;
        board.imageRowIndex = 1;
    }

    static void TrafficLightPost(Transform lights, string name, Vector3 localPosition)
    {
        Transform post = Child(lights, name, localPosition).transform;
        // The three lamps are stacked 0.3 m apart, with red on top at 3.0 m and green lowest at
        // 2.4 m.
        Child(post, "Red", new Vector3(0, 3.0f, 0));
        Child(post, "Yellow", new Vector3(0, 2.7f, 0));
        Child(post, "Green", new Vector3(0, 2.4f, 0));
    }
}
