/*
 * Sets up one level of a truck-loading driving game and then steps through that level's loading
 * sequence frame by frame. Start reads the saved level number through GenerateLevel and hides
 * every level root, truck collider and loaded-car prop. It then turns on one level, moves the
 * truck to that level's "PTruck" marker and spawns the cars to drive, pointing the RCC camera and
 * the minimap at the first vehicle the player controls. Update watches static flags that other
 * scripts set (isParked, isFloorDown, isCameraChanged, levelCompleted, levelFailed). For each
 * level it counts parked cars, hands control to the next car and swaps parking markers and
 * colliders. Completion or failure shows its panel after two seconds, and the public button
 * handlers load scenes, toggle the pause panel or open the store page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

public class GamePlay : MonoBehaviour {
    /// <summary>
    /// Other scripts set this to true when the current vehicle reaches its spot. Most Update
    /// branches set it back to false before advancing, so each parking event is handled once. Start
    /// also clears it, because static fields keep their values across scene reloads.
    /// </summary>
    public static bool isParked = false;
    /// <summary>
    /// Start picks the entry at level number minus one, and Update looks up marker children of
    /// specific entries by name ("parking", "Parking1" and so on).
    /// </summary>
    public GameObject[] Levels;
	public Transform[] cars;
	public Transform truck;
	/// <summary>
	/// These start hidden. Each stage turns on the entry that matches its car, for example 0 and
	/// then 1 in level 1, 2 and then 3 in level 2, and 8 and then 9 in level 11.
	/// </summary>
	public GameObject[]truckColliders;
	/// <summary>
	/// These props show cars already sitting on the truck. Levels 7, 10 and 12 also read their
	/// transforms as spawn points for the drivable cars.
	/// </summary>
	public GameObject[] loadedCars;
	public GameObject ramp;
	/// <summary>
	/// Spawned cars are parented to these deck transforms so that they move with the deck when the
	/// deck moves.
	/// </summary>
	public Transform floorTop;
	public Transform floorMiddle;
	/// <summary>
	/// Deck animation objects. Each level's setup turns on the one it needs, and level 10 also
	/// switches their Animator components on and off.
	/// </summary>
	public GameObject animTop;
	public GameObject animMiddle;
	SmoothFollow camera;
	public RCC_Camera cam;
	[HideInInspector]
	public RCC_CarControllerV3 car1;
	[HideInInspector]
	public RCC_CarControllerV3 car2;
	[HideInInspector]
	public RCC_CarControllerV3 car3;
	[HideInInspector]
	public RCC_CarControllerV3 car4;
	public GameObject success;
	public GameObject fail;
	public GameObject pause;
	/// <summary>
	/// Number of cars parked so far in this level. Update uses it to decide which vehicle gets
	/// control next, and StopAnimation only acts when it is 3.
	/// </summary>
	public int carCount;
	public static bool levelCompleted;
	public static bool levelFailed;
	public static bool isFloorDown;
	/// <summary>
	/// Recomputed every frame in Update: true exactly while the camera's player car is the truck.
	/// </summary>
	public static bool ApplySteeringToAll;
	/// <summary>
	/// Scratch spawn poses, overwritten by each level case before it instantiates cars.
	/// </summary>
	Vector3 pos1,pos2,pos3,pos4;
	Quaternion rot1,rot2,rot3,rot4;
	public Image progressBG,progressFill;
	/// <summary>
	/// Guards one-time spawning and enabling inside Update branches that run every frame. It is an
	/// instance field, so it returns to false when the scene reloads.
	/// </summary>
	bool isInstantiated;
	bl_MiniMap map;
	[HideInInspector]
	public int curLevel;
	/// <summary>
	/// Another script sets this flag. Update consumes it by resetting it to false and detaching the
	/// camera from its parent or changing the camera mode.
	/// </summary>
	public static bool isCameraChanged;

	/// <summary>
	/// Finds the scene's camera and minimap before Start runs, because Start calls cam.SetPlayerCar
	/// and sets map.m_Target in every level case.
	/// </summary>
	void Awake () {
		camera = (SmoothFollow)FindObjectOfType (typeof(SmoothFollow));
		cam = (RCC_Camera)FindObjectOfType (typeof(RCC_Camera));
		map = (bl_MiniMap)FindObjectOfType (typeof(bl_MiniMap));
	}
	/// <summary>
	/// Reads "CurrentLevel" from PlayerPrefs, which returns 0 if the key was never saved; 0 matches
	/// no case in Start, so no level would be turned on. Values 1 to 12 are returned unchanged.
	/// Above 12, the int overload of Random.Range excludes its upper bound, so the result is a
	/// replay level from 5 to 11. For example, a saved 15 could return 8.
	/// </summary>
	public int GenerateLevel(){
		curLevel=PlayerPrefs.GetInt("CurrentLevel");
		print ("Current Level "+ curLevel);
		if (curLevel>12) {
			int temp = Random.Range (5, 12);
			print ("temp " + temp);
			if (temp <= 0) {
				GenerateLevel ();
			}
			return temp;
		} else {
			return curLevel;
		}
	}

	void Start () {
		// Static flags survive scene loads, so they are reset here before any other script's frame
		// logic can read stale values.
		isParked = false;
		levelFailed = false;
		levelCompleted = false;
		carCount = 0;
		isFloorDown = false;
		isCameraChanged=false;
		isStart=false;

		success.SetActive (false);
		fail.SetActive (false);
		pause.SetActive (false);
		animMiddle.SetActive (false);
		animTop.SetActive (false);
		// This is a global physics setting: it turns off collisions between layers 9 and 10 for
		// every object in the scene, not only this level's objects.
		Physics.IgnoreLayerCollision (9, 10);


		// Everything is hidden first so that each case below only has to turn on the pieces its
		// level uses.
		for (int i = 0; i < Levels.Length; i++) {
			Levels [i].SetActive (false);
		}
		for (int i = 0; i < truckColliders.Length; i++) {
			truckColliders[i].SetActive (false);
		}
		for (int i = 0; i < loadedCars.Length; i++) {
			loadedCars [i].SetActive (false);
		}

		//level generation
		curLevel = GenerateLevel ();
		truck.gameObject.SetActive(true);
		print (curLevel);
		// Each case turns on one level, places the truck and chooses the first vehicle to drive.
		// Spawned cars other than the first are left disabled or kinematic until Update hands
		// control to them.
		switch (curLevel) {
		case 1:
			Levels [0].SetActive (true);
			 pos1 = Levels [0].transform.FindChild ("Car1").position;
			 rot1 = Levels [0].transform.FindChild ("Car1").rotation;
			 pos2 = Levels [0].transform.FindChild ("Car2").position;
			 rot2 = Levels [0].transform.FindChild ("Car2").rotation;

			// Only car1's controller is enabled here; car2 keeps whatever state its prefab has
			// until Update enables it for the second stage.
			car1 = Instantiate (cars [0], pos1, rot1).GetComponent<RCC_CarControllerV3> ();
			car1.GetComponent<RCC_CarControllerV3> ().enabled =true;
			car2 = Instantiate (cars [1], pos2, rot2).GetComponent<RCC_CarControllerV3> ();
			if (car1) {
				cam.SetPlayerCar(car1.gameObject);
				map.m_Target=car1.gameObject;
			}
			truck.position = Levels [0].transform.FindChild ("PTruck").position;
			truck.rotation = Levels [0].transform.FindChild ("PTruck").rotation;
			// FreezeAll holds the truck still while cars drive up the ramp onto it.
			truck.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeAll;
			animTop.SetActive (true);
			ramp.SetActive (true);
			if (!isParked) {
				truckColliders [0].SetActive (true);
			}
			break;
		case 2:
			Levels [1].SetActive (true);
			
			 pos1 = Levels [1].transform.FindChild ("Car1").position;
			 rot1 = Levels [1].transform.FindChild ("Car1").rotation;
			 pos2 = Levels [1].transform.FindChild ("Car2").position;
			 rot2 = Levels [1].transform.FindChild ("Car2").rotation;


			loadedCars [0].SetActive (true);
			loadedCars [1].SetActive (true);
			car1 = Instantiate (cars [2], pos1, rot1).GetComponent<RCC_CarControllerV3> ();
			car1.GetComponent<RCC_CarControllerV3> ().enabled = true;
			car2 = Instantiate (cars [3], pos2, rot2).GetComponent<RCC_CarControllerV3> ();
			if (car1) {
				cam.SetPlayerCar(car1.gameObject);
				map.m_Target=car1.gameObject;
			}
			truck.position = Levels [1].transform.FindChild ("PTruck").position;
			truck.rotation = Levels [1].transform.FindChild ("PTruck").rotation;
			ramp.SetActive (true);
			animTop.SetActive (true);
			if (!isParked) {
				truckColliders [2].SetActive (true);
			}
			break;
		// The truck is driven here: it starts fully loaded with four prop cars, its constraints
		// are removed and its own controller is enabled, so no cars are spawned and the ramp stays
		// hidden.
		case 3:
			Levels [2].SetActive (true);
			loadedCars [0].SetActive (true);
			loadedCars [1].SetActive (true);
			loadedCars [2].SetActive (true);
			loadedCars [3].SetActive (true);
			ramp.SetActive (false);
			truck.position = Levels[1].transform.FindChild ("PTruck").position;
			truck.rotation = Levels[1].transform.FindChild ("PTruck").rotation;
			truck.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.None;
			truck.GetComponent<RCC_CarControllerV3>().enabled=true;
			if (truck) {
				cam.SetPlayerCar(truck.gameObject);
				map.m_Target=truck.gameObject;
			}
			break;
		case 4:
			Levels [3].SetActive (true);
			 pos1 = Levels [3].transform.FindChild ("Car1").position;
			 rot1 = Levels [3].transform.FindChild ("Car1").rotation;
			 pos2 = Levels [3].transform.FindChild ("Car2").position;
			 rot2 = Levels [3].transform.FindChild ("Car2").rotation;
			car1 = Instantiate (cars [4], pos1, rot1).GetComponent<RCC_CarControllerV3> ();
			car1.GetComponent<RCC_CarControllerV3> ().enabled = true;
			car2 = Instantiate (cars [5], pos2, rot2).GetComponent<RCC_CarControllerV3> ();
			 car2.GetComponent<RCC_CarControllerV3> ().enabled =false;
			// Making the truck kinematic keeps physics from moving it while car1 loads.
			truck.GetComponent<Rigidbody> ().isKinematic =true;

			if (car1) {
				cam.SetPlayerCar(car1.gameObject);
				map.m_Target=car1.gameObject;
			}
			loadedCars [0].SetActive (true);
			loadedCars [1].SetActive (true);
			loadedCars [2].SetActive (true);
			loadedCars [3].SetActive (true);
			ramp.SetActive (true);
			animMiddle.SetActive (true);
			truck.position = Levels [3].transform.FindChild ("PTruck").position;
			truck.rotation = Levels [3].transform.FindChild ("PTruck").rotation;
			truck.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.None;
			if (!isParked) {
				truckColliders [4].SetActive (true);
			}
			break;
		case 5:
			Levels [4].SetActive (true);
			truck.position = Levels [4].transform.FindChild ("PTruck").position;
			truck.rotation = Levels [4].transform.FindChild ("PTruck").rotation;
			truck.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.None;
			truck.GetComponent<RCC_CarControllerV3> ().enabled = true;
			if (truck) {
				cam.SetPlayerCar(truck.gameObject);
				map.m_Target=truck.gameObject;
			}
			loadedCars [0].SetActive (true);
			loadedCars [1].SetActive (true);
			loadedCars [2].SetActive (true);
			loadedCars [3].SetActive (true);
			loadedCars [4].SetActive (true);
			loadedCars [5].SetActive (true);
			ramp.SetActive (false);
			animTop.SetActive (false);
			animMiddle.SetActive (false);
			break;
		case 6:
			Levels [5].SetActive (true);
			// Finds the object with this exact clone name and destroys it.
			GameObject item = GameObject.Find ("Item[Button](Clone)");
			Destroy (item);
			truck.position = Levels [5].transform.FindChild ("PTruck").position;
			truck.rotation = Levels [5].transform.FindChild ("PTruck").rotation;
			// The truck is held frozen; car2 is kinematic and disabled, so only car1 can move at
			// the start.
			truck.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeAll;
			loadedCars [0].SetActive (true);
			loadedCars [1].SetActive (true);
			loadedCars [2].SetActive (true);
			loadedCars [3].SetActive (true);
			 pos1 = Levels [5].transform.FindChild ("Car1").position;
			 rot1 = Levels [5].transform.FindChild ("Car1").rotation;
			 pos2 = Levels [5].transform.FindChild ("Car2").position;
			 rot2 = Levels [5].transform.FindChild ("Car2").rotation;

			car1 = Instantiate (cars [4], pos1, rot1).GetComponent<RCC_CarControllerV3> ();
			car1.GetComponent<RCC_CarControllerV3> ().enabled = true;
			car2 = Instantiate (cars [5], pos2, rot2).GetComponent<RCC_CarControllerV3> ();
			car2.GetComponent<RCC_CarControllerV3> ().enabled =false;
			car2.GetComponent<Rigidbody> ().isKinematic =true;

			if (car1) {
				cam.SetPlayerCar(car1.gameObject);
				map.m_Target=car1.gameObject;
			}

			Levels [5].transform.FindChild ("parking").gameObject.SetActive (true);
			animMiddle.SetActive (true);
			ramp.SetActive (true);
			break;
		case 7:
			Levels [6].SetActive (true);
			truck.position = Levels [6].transform.FindChild ("PTruck").position;
			truck.rotation = Levels [6].transform.FindChild ("PTruck").rotation;
			truck.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeAll;
			truck.GetComponent<RCC_CarControllerV3>().enabled=true;
			Levels [6].transform.FindChild ("parking").gameObject.SetActive (true);
			if (truck) {
				cam.SetPlayerCar(truck.gameObject);
				map.m_Target=truck.gameObject;
			}
			loadedCars [0].SetActive (true);
			loadedCars [1].SetActive (true);
			loadedCars [2].SetActive (true);
			loadedCars [3].SetActive (true);
			ramp.SetActive (false);
			break;
		// The camera is first set to the truck and then moved to car1 further down, once the four
		// cars exist.
		case 8:
			Levels [7].SetActive (true);
			cam.SetPlayerCar(truck.gameObject);
			map.m_Target=truck.gameObject;
			truck.position = Levels [7].transform.FindChild ("PTruck").position;
			truck.rotation = Levels [7].transform.FindChild ("PTruck").rotation;
			truckColliders [2].SetActive (true);
			animTop.SetActive (true);
			 pos1 = Levels [7].transform.FindChild ("Car1").position;
			 rot1 = Levels [7].transform.FindChild ("Car1").rotation;
			 pos2 = Levels [7].transform.FindChild ("Car2").position;
			 rot2 = Levels [7].transform.FindChild ("Car2").rotation;
			 pos3 = Levels [7].transform.FindChild ("Car3").position;
			 rot3 = Levels [7].transform.FindChild ("Car3").rotation;
			 pos4 = Levels [7].transform.FindChild ("Car4").position;
			 rot4 = Levels [7].transform.FindChild ("Car4").rotation;
			car1 = Instantiate (cars [8], pos1, rot1).GetComponent<RCC_CarControllerV3> ();
			car2 = Instantiate (cars [9], pos2, rot2).GetComponent<RCC_CarControllerV3> ();
			car3 = Instantiate (cars [10], pos3, rot3).GetComponent<RCC_CarControllerV3> ();
			car4 = Instantiate (cars [11], pos4, rot4).GetComponent<RCC_CarControllerV3> ();
			car2.GetComponent<RCC_CarControllerV3> ().enabled =false;
			car3.GetComponent<RCC_CarControllerV3> ().enabled =false;
			car4.GetComponent<RCC_CarControllerV3> ().enabled =false;
			// All four cars start kinematic and disabled; only car1 is switched back on
			// afterwards, so exactly one car is drivable.
			car1.GetComponent<Rigidbody> ().isKinematic =true;
			car2.GetComponent<Rigidbody> ().isKinematic =true;
			car3.GetComponent<Rigidbody> ().isKinematic =true;
			car4.GetComponent<Rigidbody> ().isKinematic =true;

			if (car1) {
				cam.SetPlayerCar(car1.gameObject);
				map.m_Target=car1.gameObject;
			}
			car1.GetComponent<RCC_CarControllerV3> ().enabled =true;
			car1.GetComponent<Rigidbody> ().isKinematic =false;
			loadedCars [0].SetActive (true);
			loadedCars [1].SetActive (true);
			ramp.SetActive (true);
			break;
		case 9:
			Levels [8].SetActive (true);
			truck.position = Levels [8].transform.FindChild ("PTruck").position;
			truck.rotation = Levels [8].transform.FindChild ("PTruck").rotation;
			truck.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.None;
			truck.GetComponent<RCC_CarControllerV3>().enabled=true;
			if (truck) {
				cam.SetPlayerCar(truck.gameObject);
				map.m_Target=truck.gameObject;
			}
			loadedCars [0].SetActive (true);
			loadedCars [1].SetActive (true);
			loadedCars [2].SetActive (true);
			loadedCars [3].SetActive (true);
			loadedCars [4].SetActive (true);
			loadedCars [5].SetActive (true);
			ramp.SetActive (false);
			break;
		case 10:
			Levels [9].SetActive (true);
			Levels [9].transform.FindChild ("Parking1").gameObject.SetActive (true);
			loadedCars [0].SetActive (true);
			loadedCars [1].SetActive (true);
			 // The props at indices 5 to 2 stay hidden but are used as spawn poses: car1 appears
			 // where prop 5 sits, car2 at prop 4, and so on.
			 pos1 = loadedCars [5].transform.position;
			 rot1 = loadedCars [5].transform.rotation;
			 pos2 = loadedCars [4].transform.position;
			 rot2 = loadedCars [4].transform.rotation;
			 pos3 = loadedCars [3].transform.position;
			 rot3 = loadedCars [3].transform.rotation;
			 pos4 = loadedCars [2].transform.position;
			 rot4 = loadedCars [2].transform.rotation;
			car1 = Instantiate (cars [12], pos1, rot1).GetComponent<RCC_CarControllerV3> ();
			car1.GetComponent<RCC_CarControllerV3> ().enabled = true;
			car2 = Instantiate (cars [13], pos2, rot2).GetComponent<RCC_CarControllerV3> ();
			car3 = Instantiate (cars [14], pos3, rot3).GetComponent<RCC_CarControllerV3> ();
			car4 = Instantiate (cars [15], pos4, rot4).GetComponent<RCC_CarControllerV3> ();
			car2.GetComponent<RCC_CarControllerV3> ().enabled =false;
			car3.GetComponent<RCC_CarControllerV3> ().enabled =false;
			car4.GetComponent<RCC_CarControllerV3> ().enabled =false;
			car2.GetComponent<Rigidbody> ().isKinematic = true;
			car3.GetComponent<Rigidbody> ().isKinematic =true;
			car4.GetComponent<Rigidbody> ().isKinematic =true;

			// Cars 1 and 2 are put on the middle deck and cars 3 and 4 on the top deck, so each
			// pair moves with its deck.
			car1.transform.SetParent (floorMiddle);
			car2.transform.SetParent (floorMiddle);
			car3.transform.SetParent (floorTop);
			car4.transform.SetParent (floorTop);

			car1.GetComponent<Rigidbody> ().isKinematic = false;
			car1.GetComponent<RCC_CarControllerV3> ().enabled = true;
			if (car1) {
				cam.SetPlayerCar(car1.gameObject);
				map.m_Target=car1.gameObject;
			}
			truck.position = Levels [9].transform.FindChild ("PTruck").position;
			truck.rotation = Levels [9].transform.FindChild ("PTruck").rotation;
			truck.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeAll;
			animMiddle.SetActive (true);
			animMiddle.GetComponent<Animator> ().enabled = true;
			ramp.SetActive (true);
			break;
		case 11:
			Levels [10].SetActive (true);
			loadedCars [0].SetActive (true);
			loadedCars [3].SetActive (true);
			loadedCars [5].SetActive (true);
			// The "Car2" marker's pose goes to car1 and the "Car1" marker's pose to car2.
			pos1 =Levels [10].transform.FindChild ("Car2").position;
			rot1 = Levels [10].transform.FindChild ("Car2").rotation;
			pos2 = Levels [10].transform.FindChild ("Car1").position;
			rot2 = Levels [10].transform.FindChild ("Car1").rotation;
			car1 = Instantiate (cars [12], pos1, rot1).GetComponent<RCC_CarControllerV3> ();
			car1.GetComponent<RCC_CarControllerV3> ().enabled = true;
			car2 = Instantiate (cars [13], pos2, rot2).GetComponent<RCC_CarControllerV3> ();
			car1.GetComponent<Rigidbody> ().isKinematic =false;
			car1.GetComponent<RCC_CarControllerV3> ().enabled = true;
			if (car1) {
				cam.SetPlayerCar(car1.gameObject);
				map.m_Target=car1.gameObject;
			}
			car2.GetComponent<Rigidbody> ().isKinematic =true;
			car2.GetComponent<RCC_CarControllerV3> ().enabled =false;
			truckColliders [8].SetActive (true);
			truck.position = Levels [10].transform.FindChild ("PTruck").position;
			truck.rotation = Levels [10].transform.FindChild ("PTruck").rotation;
			truck.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeAll;
			truck.GetComponent<RCC_CarControllerV3> ().enabled = false;
			ramp.SetActive (true);
			break;
			
		// The truck is driven first here. Props 6 and 7 mark where the real cars will appear;
		// Update spawns those cars after the truck parks.
		case 12:
			Levels [11].SetActive (true);
			loadedCars [0].SetActive (true);
			loadedCars [3].SetActive (true);
			loadedCars [5].SetActive (true);
			 loadedCars [6].SetActive (true);
			 loadedCars [7].SetActive (true);

			 pos1 = loadedCars [6].transform.position;
			 rot1 = loadedCars [6].transform.rotation;
			 pos2 = loadedCars [7].transform.position;
			 rot2 = loadedCars [7].transform.rotation;

			truck.position = Levels [10].transform.FindChild ("PTruck").position;
			truck.rotation = Levels [10].transform.FindChild ("PTruck").rotation;
			truck.GetComponent<Rigidbody> ().isKinematic = false;
			truck.GetComponent<RCC_CarControllerV3> ().enabled = true;
			if (truck) {
				cam.SetPlayerCar(truck.gameObject);
				map.m_Target=truck.gameObject;
			}
			break;
		}

	}

	// Update is called once per frame
	void Update () {
		// Reassigned every frame, so the flag follows whichever vehicle the camera is currently
		// tracking.
		if (cam.playerCar == truck) {
			ApplySteeringToAll = true;
		}
		else{
			ApplySteeringToAll = false;
		}

		// Two-car loading flow. While carCount is 0, car1 is driven. Its parking swaps Levels[5]'s
		// "parking" marker for "parking1", shows the matching loaded prop and moves on to carCount
		// 1, where car2 is driven.
		if (curLevel == 1 || curLevel == 2 || curLevel == 4 || curLevel == 6||curLevel==14||curLevel==13) {
			// This branch sets isParked back to false, so the prop and marker changes run once per
			// parking.
			if (carCount == 0) {
				if (car1 && isCameraChanged) {
					isCameraChanged = false;
					cam.cameraMode = RCC_Camera.CameraMode.TPS;
				}
				if (isParked) {
					isParked = false;
					Levels [5].transform.FindChild ("parking").gameObject.SetActive (false);
					Levels [5].transform.FindChild ("parking1").gameObject.SetActive (true);
					if (curLevel == 1||curLevel==14) {
						loadedCars [0].SetActive (true);
					} else if (curLevel == 2||curLevel==13) {
						loadedCars [2].SetActive (true);
					} else if (curLevel == 4) {
						loadedCars [4].SetActive (true);
					}
					if(curLevel==16 )
					{
						Levels [5].transform.FindChild ("parking").gameObject.SetActive (false);
					}
					carCount = 1;

				}

			} else if (carCount == 1) {
				print ("carCount=1");
				if (car2) {

					if (isCameraChanged) {
						isCameraChanged = false;
						cam.gameObject.transform.parent = null;
					}
					if (cam.playerCar != car2.transform) {
						cam.SetPlayerCar (car2.gameObject);
					}
					map.m_Target = car2.gameObject;
					car2.GetComponent<Rigidbody> ().isKinematic = false;
				}
				// Enables car2's controller only once, on the first frame of this stage.
				if (!isInstantiated) {
					isInstantiated=true;
					car2.GetComponent<RCC_CarControllerV3> ().enabled = true;
				} 
				if (!isParked) {
					if (curLevel == 1) {
						truckColliders [1].SetActive (true);
					}
					if (curLevel == 2) {
						truckColliders [3].SetActive (true);
					}
					if (curLevel == 4) {
						truckColliders [5].SetActive (true);
					}
				}
				// isParked is not cleared here, so the second prop is simply set active again on
				// every later frame.
				if (isParked) {
					if (curLevel == 1) {
						loadedCars [1].SetActive (true);
					} else if (curLevel == 2) {
						loadedCars [3].SetActive (true);
					} else if (curLevel == 4) {
						loadedCars [5].SetActive (true);
					}
				}
			}
		}
		// Truck-only levels: when the flag is raised, the camera is unparented so it no longer
		// moves with its former parent.
		if(curLevel==3||curLevel==5)
		{
			if(isCameraChanged){
				isCameraChanged=false;
				cam.gameObject.transform.parent=null;
				}
		}
		// Level 7: the truck is unfrozen until its first parking. Each later parking increments
		// carCount. At 1, two cars are spawned once on the top deck and car1 is driven. At 2, car2
		// is released and the marker moves to "parking2".
		if (curLevel == 7) {
			if (!isParked && carCount == 0) {
				if (truck&&isCameraChanged) {
					isCameraChanged=false;
					cam.gameObject.transform.parent=null;
					}
				truck.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.None;

			}
			if (isParked) {
				Levels [6].transform.FindChild ("parking").gameObject.SetActive (false);
				Levels [6].transform.FindChild ("parking1").gameObject.SetActive (true);
				isParked = false;
				animTop.SetActive (true);
				carCount++;
				if (carCount == 1) {
					if (!isInstantiated) {
						isInstantiated = true;
						// The props are hidden before their poses are read, so the spawned cars
						// take their places.
						loadedCars [2].SetActive (false);
						loadedCars [3].SetActive (false);
						pos1 = loadedCars [3].transform.position;
						rot1 = loadedCars [3].transform.rotation;
						pos2 = loadedCars [2].transform.position;
						rot2 = loadedCars [2].transform.rotation;
						car1 = Instantiate (cars [3], pos1, rot1).GetComponent<RCC_CarControllerV3> ();
						car2 = Instantiate (cars [2], pos2, rot2).GetComponent<RCC_CarControllerV3> ();

						car2.GetComponent<RCC_CarControllerV3> ().enabled =false;
						// car2 waits frozen and disabled on the deck until the second parking.
						car2.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeAll;
						car1.transform.SetParent (floorTop);
						car2.transform.SetParent (floorTop);
					}
					// If the deck has been lowered, car1 is detached from it so the car can drive
					// off freely.
					if (isFloorDown) {
						isFloorDown=false;
						car1.transform.parent=null;
						}
					if(isCameraChanged)
					{
						isCameraChanged=false;
						cam.gameObject.transform.parent=null;
						}
					cam.SetPlayerCar(car1.gameObject);
					map.m_Target=car1.gameObject;
					car1.GetComponent<RCC_CarControllerV3> ().enabled = true;


				}
				if (carCount == 2) {
					if(isFloorDown)
					{
						isFloorDown=false;
					car2.transform.parent=null;
						}
					if(isCameraChanged)
					{
						isCameraChanged=false;
						cam.gameObject.transform.parent=null;
						}
					cam.SetPlayerCar(car2.gameObject);
					map.m_Target=car2.gameObject;
					car2.transform.parent = null;
					// car2 is the RCC_CarControllerV3 itself, so this enables the same component
					// that the GetComponent calls reach elsewhere.
					car2.enabled = true;
					car2.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.None;
					Levels [6].transform.FindChild ("parking1").gameObject.SetActive (false);
					Levels [6].transform.FindChild ("parking2").gameObject.SetActive (true);

				}
				ramp.SetActive (true);
			}
		}
		// Level 8: the truck is unfrozen until the first parking. After that, car1 is put on the
		// top deck, control passes to car2, and the truck collider switches from index 2 to index
		// 3.
		if (curLevel == 8) {
			if (!isParked && carCount == 0) {
				if(truck&&isCameraChanged)
				{
					isCameraChanged=false;
					cam.gameObject.transform.parent=null;
					}
				truck.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.None;

			}
			if (isParked) {
				isParked = false;
				// Finds the object with this exact clone name and destroys it.
				GameObject item = GameObject.Find ("Item[Button](Clone)");
				Destroy (item);
				Levels [7].transform.FindChild ("parking").gameObject.SetActive (false);
				truckColliders [2].SetActive (false);
				animTop.SetActive (true);
				carCount++;
				if (carCount == 1) {
					car1.transform.SetParent (floorTop);
					if(isFloorDown)
					{
						isFloorDown=false;
						car1.transform.parent=null;
						}
					if(isCameraChanged)
					{
						isCameraChanged=false;
						cam.gameObject.transform.parent=null;
						}
					cam.SetPlayerCar(car2.gameObject);
					map.m_Target=car2.gameObject;
					car2.GetComponent<Rigidbody> ().isKinematic = false;
					car2.GetComponent<RCC_CarControllerV3> ().enabled = true;
					truckColliders [2].SetActive (false);
					truckColliders [3].SetActive (true);

				}
				ramp.SetActive (true);
			}
		}
		// Level 10 hands control down the chain of cars: the first parking goes to car2, the
		// second to car3, and the third detaches car4 and starts the top deck Animator. For
		// example, carCount goes 0 to 1 (car2) to 2 (car3) to 3.
		if (curLevel == 10) {
			if (!isParked && carCount == 0) {
				if(car1&&isCameraChanged)
				{
					isCameraChanged=false;
					cam.gameObject.transform.parent=null;
					}
				// This runs every frame before the first parking, clearing all of car2's Rigidbody
				// constraints.
				car2.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.None;
			}
			if (isParked) {
				isParked = false;
				carCount++;
				if (carCount == 1) {
					if(isFloorDown)
					{
						isFloorDown=false;
						car2.transform.parent=null;
						}
					if(isCameraChanged)
					{
						isCameraChanged=false;
						cam.gameObject.transform.parent=null;
						}
					cam.SetPlayerCar(car2.gameObject);
					map.m_Target=car2.gameObject;
					Levels [9].transform.FindChild ("Parking1").gameObject.SetActive (false);
					Levels [9].transform.FindChild ("Parking2").gameObject.SetActive (true);
					car2.GetComponent<Rigidbody> ().isKinematic = false;
					car2.GetComponent<RCC_CarControllerV3> ().enabled = true;
					car2.transform.parent=null;
				}
				if (carCount == 2) {
					animMiddle.GetComponent<Animator> ().enabled = true;
					if(isCameraChanged)
					{
						isCameraChanged=false;
						cam.gameObject.transform.parent=null;
						}
					cam.SetPlayerCar(car3.gameObject);
					map.m_Target=car3.gameObject;
					Levels [9].transform.FindChild ("Parking2").gameObject.SetActive (false);
					Levels [9].transform.FindChild ("Parking3").gameObject.SetActive (true);
					car3.GetComponent<Rigidbody> ().isKinematic = false;
					car3.GetComponent<RCC_CarControllerV3> ().enabled = true;
				}
				// With carCount at 3, StopAnimation can now act the next time it is called.
				if (carCount == 3) {
					car4.transform.parent=null;
					animTop.GetComponent<Animator> ().enabled = true;
					if(isCameraChanged)
					{
						isCameraChanged=false;
						cam.gameObject.transform.parent=null;
						}
				}

				ramp.SetActive (true);
			}
		}
		// Level 11 has one handover: after car1 parks, car2 becomes drivable and the truck
		// collider moves from index 8 to index 9.
		if(curLevel==11)
		{
			if (!isParked && carCount == 0) {
				if(car1&&isCameraChanged)
				{
					isCameraChanged=false;
					cam.gameObject.transform.parent=null;
					}
				car2.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.None;
			}
			if (isParked) {
				isParked = false;
				carCount++;
				if (carCount == 1) {
					if(isFloorDown)
					{
						isFloorDown=false;
						car2.transform.parent=null;
						}
					if(isCameraChanged)
					{
						isCameraChanged=false;
						cam.gameObject.transform.parent=null;
					}
					cam.SetPlayerCar(car2.gameObject);
					map.m_Target=car2.gameObject;
					truckColliders[8].SetActive (false);
					truckColliders [9].SetActive (true);
					car2.GetComponent<Rigidbody> ().isKinematic = false;
					car2.GetComponent<RCC_CarControllerV3> ().enabled = true;
					car2.transform.parent=null;
				}
			}
		}
		// Level 12: the truck is driven with the ramp hidden. Its first parking spawns car1 and
		// car2 at the props' poses and gives control to car1; the second parking gives control to
		// car2.
		if(curLevel==12)
		{
			if (!isParked && carCount == 0) {
				if(car1&&isCameraChanged)
				{
					isCameraChanged=false;
					cam.gameObject.transform.parent=null;
					}
				ramp.SetActive (false);
				truck.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.None;
			}
			if (isParked) {
				isParked = false;
				ramp.SetActive (true);
				// The props are hidden here, and their transforms are read just below as spawn
				// poses for the real cars.
				loadedCars [6].SetActive (false);
				loadedCars [7].SetActive (false);
				carCount++;
				if (carCount == 1) {
					if(isFloorDown)
					{
						isFloorDown=false;
						car2.transform.parent=null;
						}
					if(isCameraChanged)
					{
						isCameraChanged=false;
						cam.gameObject.transform.parent=null;
					}
					if (!isInstantiated) {
						isInstantiated = true;
						 // Prop 7's pose goes to car1 and prop 6's pose to car2.
						 pos1 = loadedCars [7].transform.position;
						 rot1 = loadedCars [7].transform.rotation;
						 pos2 = loadedCars [6].transform.position;
						 rot2 = loadedCars [6].transform.rotation;

						car1 = Instantiate (cars [16], pos1, rot1).GetComponent<RCC_CarControllerV3> ();
						car2 = Instantiate (cars [12], pos2, rot2).GetComponent<RCC_CarControllerV3> ();
						car2.GetComponent<Rigidbody> ().isKinematic =true;
						car2.GetComponent<RCC_CarControllerV3> ().enabled =false;
					}
				
					cam.SetPlayerCar(car1.gameObject);
					map.m_Target=car1.gameObject;
					Levels [11].transform.FindChild ("Parking0").gameObject.SetActive (false);
					Levels [11].transform.FindChild ("Parking1").gameObject.SetActive (true);
					car1.GetComponent<Rigidbody> ().isKinematic = false;
					car1.GetComponent<RCC_CarControllerV3> ().enabled = true;
				}
				if (carCount == 2) {
					Levels [11].transform.FindChild ("Parking1").gameObject.SetActive (false);
					Levels [11].transform.FindChild ("Parking2").gameObject.SetActive (true);
					car2.GetComponent<Rigidbody> ().isKinematic = false;
					car2.GetComponent<RCC_CarControllerV3> ().enabled = true;
					cam.SetPlayerCar(car2.gameObject);
					map.m_Target=car2.gameObject;
				}
			}
		}
		// Each flag is cleared as it is read, so its coroutine starts only once per event.
		if (levelCompleted) {
			print ("Success");
			levelCompleted = false;
			StartCoroutine ("LevelUp");
		}
		if (levelFailed) {
			levelFailed = false;
			StartCoroutine ("LevelFailed");
		}
	}

	/// <summary>
	/// Does nothing unless three cars have parked. Then it stops the top deck Animator and switches
	/// the visible deck animation from top to middle.
	/// </summary>
	public void StopAnimation()
	{
		if (carCount == 3) {
			animTop.GetComponent<Animator> ().enabled = false;
			animMiddle.SetActive (true);
			animTop.SetActive (false);
		}
	}
		
	/// <summary>
	/// The success panel appears two seconds after the flag is read. WaitForSeconds counts scaled
	/// game time.
	/// </summary>
	IEnumerator LevelUp()
	{
		yield return new WaitForSeconds (2);
		success.SetActive (true);
	}
	/// <summary>
	/// Same two-second delay before the failure panel is shown.
	/// </summary>
	IEnumerator LevelFailed()
	{
		yield return new WaitForSeconds (2);
		fail.SetActive (true);
	}
	public void Home()
	{
		Application.LoadLevel ("MainMenu");
	}
	/// <summary>
	/// Reloading the scene creates fresh instance fields, and Start resets the static flags again.
	/// </summary>
	public void Restart()
	{
		isStart=false;
		Application.LoadLevel (Application.loadedLevel);
	}
	public static bool isStart;
	/// <summary>
	/// Sets isStart for scripts that read it after the scene change, reports completion to
	/// LevelManger.ins with an argument of 1, then loads the level selection scene.
	/// </summary>
	public void NextLevel()
	{
		isStart=true;
		LevelManger.ins.LevelCompleted (1);
		Application.LoadLevel ("LevelSelection");
	}
	/// <summary>
	/// Only shows the panel; time scale and the vehicles are left unchanged.
	/// </summary>
	public void Pause()
	{
		pause.SetActive (true);
	}
	public void Resume()
	{
		pause.SetActive (false);
	}
	/// <summary>
	/// Opens the game's store listing through the platform's URL handler.
	/// </summary>
	public void Rate()
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.cargogame");
	}
}
