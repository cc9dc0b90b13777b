/*
 * Runs a two-way traffic light with groups A and B. Start gathers each group's lamp objects and
 * sets one group green and the other red. CollectPath then looks up each group's traffic paths by
 * name and sets their stop flags to match. SwitchLight loops forever: after 10 seconds of green,
 * the active group shows yellow and its paths are told to stop, 2 seconds later it turns red, and
 * 2 seconds after that the other group turns green and its paths are released. lightType and
 * lightPhase track which group is active and how far the change has gone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrafficLight : MonoBehaviour {
	public enum LightType {
		A = 0,
		B = 1
	};
	
	private enum LightColor {
		Red,
		Yellow,
		Green,
		RedYellow
	};
	
	/// <summary>
	/// A struct, so it is passed by ref to avoid working on a copy; the lists inside it are shared
	/// either way.
	/// </summary>
	private struct LightData {
		public List<GameObject> red;
		public List<GameObject> yellow;
		public List<GameObject> green;
		public List<Path> paths;
	};
	
	public List<string> trafficPathAList;
	public List<Transform> trafficLightAList;
	public List<string> trafficPathBList;
	public List<Transform> trafficLightBList;
	public LightType initialLightType;
	
	private LightType lightType;
	private int lightPhase;
	private LightData lightDataA = new LightData();
	private LightData lightDataB = new LightData();
	
	void Start() {
		// The lists must exist before CollectLights and CollectPath add to them.
		lightDataA.red = new List<GameObject>();
		lightDataA.yellow = new List<GameObject>();
		lightDataA.green = new List<GameObject>();
		lightDataA.paths = new List<Path>();
		
		lightDataB.red = new List<GameObject>();
		lightDataB.yellow = new List<GameObject>();
		lightDataB.green = new List<GameObject>();
		lightDataB.paths = new List<Path>();
		
		foreach (Transform node in trafficLightAList) {
			CollectLights(node, ref lightDataA);
		}
		
		foreach (Transform node in trafficLightBList) {
			CollectLights(node, ref lightDataB);
		}
		
		lightType = initialLightType;
		lightPhase = 0;
		
		if (initialLightType == LightType.A) {
			SetLightColor(LightColor.Green, ref lightDataA);
			SetLightColor(LightColor.Red, ref lightDataB);
		}
		else {
			SetLightColor(LightColor.Red, ref lightDataA);
			SetLightColor(LightColor.Green, ref lightDataB);
		}
		
		StartCoroutine("SwitchLight");
		StartCoroutine("CollectPath");
	}

	IEnumerator CollectPath() {
		// Waits until the end of the first frame, so it runs after the Start calls of that frame.
		yield return new WaitForEndOfFrame();
		
		PathManager pathManager = GameManager.GetPathManager();
		foreach (string pathName in trafficPathAList) {
			Path path = pathManager.FindPath(pathName);
			lightDataA.paths.Add(path);
		}
		
		foreach (string pathName in trafficPathBList) {
			Path path = pathManager.FindPath(pathName);
			lightDataB.paths.Add(path);
		}
		
		if (initialLightType == LightType.A) {
			SetPathStop(false, ref lightDataA);
			SetPathStop(true, ref lightDataB);
		}
		else {
			SetPathStop(true, ref lightDataA);
			SetPathStop(false, ref lightDataB);
		}
	}
	
	IEnumerator SwitchLight() {
		while (true) {
			// Each group stays green for 10 seconds, so with the 2 + 2 second change a full cycle
			// through both groups takes 28 seconds.
			yield return new WaitForSeconds(10.0f);
			
			if (lightType == LightType.A) {
				if (lightPhase == 0) {
					lightPhase++;
					SetLightColor(LightColor.Yellow, ref lightDataA);
					// Paths stop as soon as yellow shows, not at red, so traffic on this group
					// gets the yellow time to halt.
					SetPathStop(true, ref lightDataA);
					yield return new WaitForSeconds(2.0f);
				}
				
				if (lightPhase == 1) {
					lightPhase++;
					SetLightColor(LightColor.Red, ref lightDataA);
					// Both groups are red during this 2-second wait before the other group turns
					// green.
					yield return new WaitForSeconds(2.0f);
				}
				
				if (lightPhase == 2) {
					// Reset to 0 so that the next pass starts the change again from yellow.
					lightPhase = 0;
					SetLightColor(LightColor.Green, ref lightDataB);
					SetPathStop(false, ref lightDataB);
					lightType = LightType.B;
				}
			}
			else {
				if (lightPhase == 0) {
					lightPhase++;
					SetLightColor(LightColor.Yellow, ref lightDataB);
					SetPathStop(true, ref lightDataB);
					yield return new WaitForSeconds(2.0f);
				}
				
				if (lightPhase == 1) {
					lightPhase++;
					SetLightColor(LightColor.Red, ref lightDataB);
					yield return new WaitForSeconds(2.0f);
				}
				
				if (lightPhase == 2) {
					lightPhase = 0;
					SetLightColor(LightColor.Green, ref lightDataA);
					SetPathStop(false, ref lightDataA);
					lightType = LightType.A;
				}
			}
		}
	}
	
	private void SetPathStop(bool stopFlag, ref LightData lightData) {
		foreach (Path path in lightData.paths) {
			path.stopFlag = stopFlag;
		}
	}
	
	private void SetLightColor(LightColor color, ref LightData lightData) {
		// Each branch sets all three lamp lists, so the previous colour needs no separate
		// clearing.
		if (color == LightColor.Green) {
			foreach (GameObject light in lightData.red) {
				light.SetActive(false);
			}
			
			foreach (GameObject light in lightData.yellow) {
				light.SetActive(false);
			}
			
			foreach (GameObject light in lightData.green) {
				light.SetActive(true);
			}
		}
		else if (color == LightColor.Yellow) {
			foreach (GameObject light in lightData.red) {
				light.SetActive(false);
			}
			
			foreach (GameObject light in lightData.yellow) {
				light.SetActive(true);
			}
			
			foreach (GameObject light in lightData.green) {
				light.SetActive(false);
			}
		}
		else if (color == LightColor.Red) {
			foreach (GameObject light in lightData.red) {
				light.SetActive(true);
			}
			
			foreach (GameObject light in lightData.yellow) {
				light.SetActive(false);
			}

			foreach (GameObject light in lightData.green) {
				light.SetActive(false);
			}			
		}
		else if (color == LightColor.RedYellow) {
			foreach (GameObject light in lightData.red) {
				light.SetActive(true);
			}
			
			foreach (GameObject light in lightData.yellow) {
				light.SetActive(true);
			}

			foreach (GameObject light in lightData.green) {
				light.SetActive(false);
			}			
		}
	}
	
	private void CollectLights(Transform node, ref LightData lightData) {
		// Searches every descendant at any depth and sorts it by exact, case-sensitive name;
		// matching objects are also searched, so lamps nested under a lamp are found too.
		foreach (Transform child in node) {
			if (child.name == "Red") {
				lightData.red.Add(child.gameObject);
			}
			else if (child.name == "Yellow") {
				lightData.yellow.Add(child.gameObject);
			}
			else if (child.name == "Green") {
				lightData.green.Add(child.gameObject);
			}
			CollectLights(child, ref lightData);
		}
	}
}
