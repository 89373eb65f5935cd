/*
 * Drives single game components directly in this process. Objects are built by hand or from the
 * registered car prefab, the engine is stepped with Engine.Frame and Engine.Seconds, and keys,
 * mouse, touches and trigger contacts are faked. Two tests instead give FreshGame an iterator that
 * mixes host commands with direct calls on GameSession's objects between them. The iterator
 * records what it sees in a list, which the test checks after the run. The constructor resets the
 * engine before each test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DorteTor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 20: parts for other callers, each through its own code; in this process where no host command
// reaches them.
[Collection("engine")]
public class PartsJobTests
{
	public PartsJobTests() { Engine.Reset(); }

	/// <summary>
	/// Registers the prefabs before loading, then instantiates a fresh car from Resources.
	/// </summary>
	static GameObject Car()
	{
		Prefabs.RegisterAll();
		return (GameObject)Object.Instantiate(Resources.Load("Prefabs/_Parking/Car", typeof(GameObject)));
	}

	/// <summary>
	/// Passing false keeps the new object's local values, so it sits at the parent's origin.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		GameObject o = new GameObject(name);
		o.transform.SetParent(parent.transform, false);
		return o;
	}

	[Fact]
	public void BodyPartsOpenAndCloseOnTheirKeysTakePlatesAndTheMapColour()
	{
		GameObject car = Car();
		DORVANEX_CarController_BodyParts body = car.GetComponent<DORVANEX_CarController_BodyParts>();
		// Holding all four keys opens all four parts on the first call. process_buttons acts on a
		// press, not while a key is held, so the second call changes nothing.
		KeyCode[] keys = { KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8 };
		foreach (KeyCode k in keys) Input.SetKey(k, true);
		body.process_buttons();
		body.process_buttons(); // still held: no second toggle
		Assert.True(body.isTrunkOpen() && body.isHoodOpen() && body.isDoorROpen() && body.isDoorLOpen());
		Assert.True(car.transform.Find("Chassis/Door_L").rotation == Quaternion.Euler(body.default_door_l_open));
		// Releasing and pressing Alpha5 again counts as a new press, which closes the trunk to its
		// default closed angle.
		Input.SetKey(KeyCode.Alpha5, false);
		body.process_buttons();
		Input.SetKey(KeyCode.Alpha5, true);
		body.process_buttons();
		Assert.False(body.isTrunkOpen());
		Assert.True(car.transform.Find("Chassis/Trunk").rotation == Quaternion.Euler(body.default_trunk_close));

		body.setPlate("06 F 1", "06 B 2");
		Assert.Equal("06 F 1", car.transform.Find("Chassis/Bumper_F/Plate/Text").GetComponent<Text>().text);
		Assert.Equal("06 B 2", car.transform.Find("Chassis/Bumper_B/Plate/Text").GetComponent<Text>().text);

		GameMap.ObjectData data = new GameMap.ObjectData();
		// An empty dashboard_color is passed along with the two set colours. The body colour is
		// checked on the right door and the interior colour on the interior renderer.
		data.data["/Car"] = new Dictionary<string, string> { { "body_color", "FF0000" }, { "interior_color", "00FF00" }, { "dashboard_color", "" } };
		car.GetComponent<Prefab_CarBody>().GameMap_ObjectData_OnLoad(data, "/Car");
		Assert.True(car.transform.Find("Chassis/Door_R").GetComponent<Renderer>().material.color == Color.red);
		Assert.True(car.transform.Find("Chassis/Interior").GetComponent<Renderer>().material.color == Color.green);
	}

	[Fact]
	public void BodyPartsOpenAlongATurnedCar()
	{
		GameObject car = Car();
		// With the car turned 90 degrees, each opened part must equal the car's rotation composed
		// with its open angle, so open angles are applied relative to the car.
		car.transform.eulerAngles = new Vector3(0, 90, 0);
		DORVANEX_CarController_BodyParts body = car.GetComponent<DORVANEX_CarController_BodyParts>();
		body.setTrunkOpenness(1);
		body.setHoodOpenness(1);
		body.setDoorROpenness(1);
		body.setDoorLOpenness(1);
		string[] parts = { "Trunk", "Hood", "Door_R", "Door_L" };
		Vector3[] open = { body.default_trunk_open, body.default_hood_open, body.default_door_r_open, body.default_door_l_open };
		for (int i = 0; i < 4; i++)
			Assert.True(car.transform.Find("Chassis/" + parts[i]).rotation == car.transform.rotation * Quaternion.Euler(open[i]), parts[i]);
	}

	/// <summary>
	/// Starts level 1 and switches the camera twice, then keeps the mirror camera's texture and
	/// switches again. That texture must be null afterwards. Then the rear camera gets a mirror
	/// output with no mirror camera, and switching to it must leave no current mirror camera.
	/// </summary>
	static IEnumerable<string> Mirrors(List<bool> seen)
	{
		foreach (string c in (HostRun.StartLevel1 + "\nclick Button_Camera\nclick Button_Camera").Split('\n'))
			yield return c;
		CamManager cams = GameSession.camManager;
		RenderTexture first = cams.currentMirrorCamera.targetTexture;
		yield return "click Button_Camera_Mode1"; // the hood camera set up again
		seen.Add(first == null);
		CarCameraBase rear = GameSession.playerCar.gameObject.GetComponent<CameraList>().list[1];
		rear.mirrorOutput = new GameObject("RearMirror").AddComponent<RawImage>(); // and no mirror camera
		yield return "click Button_Camera";
		seen.Add(cams.currentCameraName == "RearCamera" && cams.currentMirrorCamera == null);
	}

	[Fact]
	public void MirrorTexturesAreNotLeftBehindAndAnOutputWithoutMirrorCameraIsIgnored()
	{
		List<bool> seen = new List<bool>();
		string output = FreshGame.Run(Mirrors(seen));
		Assert.Equal(new[] { true, true }, seen);
		// The log must show five mirror camera starts over the run, with no exception.
		Assert.Equal(5, Regex.Matches(output, "mirrorCamera started").Count);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void WheelSizeScalesWheelAndColliderFromTheDefault()
	{
		GameObject car = Car();
		DORVANEX_CarController_Wheels wheels = car.GetComponent<RCCCarControllerV2>().dorvanex_wheels;
		Transform rr = car.transform.Find("Wheel Transforms/RR");
		Vector3 size = rr.localScale;
		// The second call repeats 2 for index 0 and passes 0 for the rest. The read-back is still
		// 2, 1, 1 and 0.5, so the zeros leave the earlier scales. RR is doubled from its default
		// size rather than 4 times, with x untouched.
		wheels.setWheelRadiusScale(2, 0, 1, 0.5f);
		wheels.setWheelRadiusScale(2, 0, 0, 0); // from the default again, not stacked
		Assert.Equal(new Vector3(size.x, size.y * 2, size.z * 2), rr.localScale);
		Assert.Equal(0.7f, car.transform.Find("Wheel Colliders/RR").GetComponent<WheelCollider>().radius, 4);
		Assert.Equal(new[] { 2f, 1f, 1f, 0.5f }, Enumerable.Range(0, 4).Select(wheels.getWheelRadiusScale).ToArray());
	}

	/// <summary>
	/// Flips y to turn a GUI point (origin top-left) into a screen point (origin bottom-left), sets
	/// the mouse and runs one frame.
	/// </summary>
	static void Mouse(Vector2 gui, bool down)
	{
		Input.SetMouse(new Vector3(gui.x, Screen.height - gui.y, 0), down);
		Engine.Frame();
	}

	static void Finger(Vector2 gui)
	{
		// The same flip for a single moving touch with fingerId 3.
		Input.SetTouches(new[] { new Touch { fingerId = 3, position = new Vector2(gui.x, Screen.height - gui.y), phase = TouchPhase.Moved } });
		Engine.Frame();
	}

	[Fact]
	public void SteeringWheelTurnsWithADragAroundItAndReturnsWhenLetGo()
	{
		TouchSteeringWheel wheel = new GameObject("SteeringWheel").AddComponent<TouchSteeringWheel>();
		Engine.Frame();
		// c is the wheel's centre in GUI coordinates, worked out from the screen size with these
		// constants.
		float size = Screen.width / 2.7f * 0.75f;
		Vector2 c = new Vector2(30 + size / Screen.width + size / 2, Screen.height - 30 - size / 2);

		Mouse(new Vector2(900, 300), true); // away from the wheel
		Mouse(new Vector2(900, 400), true);
		Mouse(new Vector2(900, 400), false);
		Assert.Equal(0f, wheel.steerInput);

		// Going from right of the centre to below it, with GUI y pointing down, is a quarter turn
		// clockwise: 0.25.
		Mouse(c + new Vector2(100, 0), true);
		Mouse(c + new Vector2(0, 100), true); // a quarter turn clockwise
		Assert.Equal(0.25f, wheel.steerInput, 3);
		// Going on through the left to the top adds two more quarters. The total is 0.75, not a
		// jump back, where the angle wraps.
		Mouse(c + new Vector2(-100, 0), true);
		Mouse(c + new Vector2(0, -100), true); // on past the left, where the angle wraps
		Assert.Equal(0.75f, wheel.steerInput, 3);
		Mouse(c + new Vector2(0, -100), false);
		// After release, two seconds bring the input back to 0.
		Engine.Seconds(2);
		Assert.Equal(0f, wheel.steerInput);

		// A finger from the right to the top is a quarter turn anticlockwise: -0.25.
		Finger(c + new Vector2(100, 0));
		Finger(c + new Vector2(0, -100));
		Assert.Equal(-0.25f, wheel.steerInput, 3);
	}

	[Fact]
	public void RotatingObjectTurnsOnRealTimeEvenWhilePaused()
	{
		RotateObject fan = new GameObject("Fan").AddComponent<RotateObject>();
		fan.y = true;
		fan.speed = 90;
		// With timeScale 0, one real second at speed 90 gives 90 degrees about y and nothing about
		// x or z.
		Time.timeScale = 0;
		Engine.Seconds(1);
		Assert.Equal(90f, fan.transform.eulerAngles.y, 3);
		Assert.Equal(0f, fan.transform.eulerAngles.x + fan.transform.eulerAngles.z);
	}

	[Fact]
	public void ParkingLotLaysOutItsNineTriggersAndRefusesATurnedLot()
	{
		GameObject lot = new GameObject("ParkingLot");
		// The expected positions and sizes are local to the lot, so its 3 by 6 scale does not
		// appear in them. N2 is shown with a 40-high trigger while N1 is hidden.
		lot.transform.localScale = new Vector3(3, 1, 6);
		lot.AddComponent<ParkingLot>().autoCreateParkingLot();
		Assert.Equal(9, lot.transform.childCount);
		Transform n2 = lot.transform.Find("N2"), w2 = lot.transform.Find("W2");
		Assert.Equal(new Vector3(0, 0, 0.425f), n2.localPosition);
		Assert.Equal(new Vector3(0.8f, 0.1f, 0.05f), n2.localScale);
		Assert.Equal(new Vector3(-0.35f, 0, 0), w2.localPosition);
		Assert.Equal(new Vector3(0.1f, 0.1f, 0.9f), w2.localScale);
		Assert.True(n2.GetComponent<MeshRenderer>().enabled && n2.GetComponent<Collider>().isTrigger);
		Assert.Equal(40f, n2.GetComponent<BoxCollider>().size.y);
		Assert.False(lot.transform.Find("N1").GetComponent<MeshRenderer>().enabled);
		Assert.NotNull(lot.transform.Find("Cube").GetComponent<ParkingLot_Intersection>());

		GameObject turned = new GameObject("Turned");
		// A lot turned 30 degrees about y gets no children from autoCreateParkingLot.
		turned.transform.eulerAngles = new Vector3(0, 30, 0);
		turned.AddComponent<ParkingLot>().autoCreateParkingLot();
		Assert.Equal(0, turned.transform.childCount);
	}

	[Fact]
	public void RoadFinderVisitsEachRoadAndStepsSidewaysWhileOnIt()
	{
		GameObject map = new GameObject("Map");
		GameObject[] pieces = new GameObject[2];
		Vector3[] at = { new Vector3(10, 0, 5), new Vector3(-4, 0, 20) };
		for (int i = 0; i < 2; i++)
		{
			GameObject road = Child(map, "Road" + i);
			road.transform.position = at[i];
			pieces[i] = Child(road, "Piece");
			pieces[i].AddComponent<BoxCollider>();
			pieces[i].AddComponent<RoadInfo>();
		}
		GameObject finder = new GameObject("RoadFinder");
		finder.AddComponent<RoadFinder>();
		GameObject right = null;
		foreach (string name in new[] { "checkerLeft", "checkerRight", "checkerFront", "checkerBack" })
		{
			right = Child(finder, name);
			right.AddComponent<BoxCollider>();
			right.AddComponent<RoadFinder_Collider>();
		}
		right = finder.transform.Find("checkerRight").gameObject;
		Engine.Frame();
		// Holding P sets the finder going, and it must reach road 0's position within ten frames.
		Input.SetKey(KeyCode.P, true);
		for (int i = 0; i < 10 && finder.transform.position != at[0]; i++) Engine.Frame();
		Assert.Equal(at[0], finder.transform.position);

		// While its right checker touches road 0's piece, it steps along +x with z unchanged. Once
		// that contact ends, it goes on to road 1 within 60 frames.
		Engine.Touch(right, pieces[0], true);
		Engine.Frames(4);
		Assert.True(finder.transform.position.x > 10 && finder.transform.position.z == 5);
		Engine.Touch(right, pieces[0], false);
		Engine.Frames(60);
		Assert.Equal(at[1], finder.transform.position);
	}

	[Fact]
	public void TextScrollHoldsWhileLockedThenShowsTheEnd()
	{
		GameObject o = new GameObject("LogScroll");
		TextScroll scroll = o.AddComponent<TextScroll>();
		TextScrollFilter filter = o.AddComponent<TextScrollFilter>();
		GameObject text = Child(o, "Text");
		RectTransform rect = text.AddComponent<RectTransform>();
		rect.sizeDelta = new Vector2(100, 300);
		scroll._textScrollText = text.AddComponent<Text>();
		scroll._scrollBar = Child(o, "Scrollbar").AddComponent<Scrollbar>();
		filter.lockToggle = Child(o, "Lock").AddComponent<UnityEngine.UI.Toggle>();
		// While the lock toggle is on, filter.input's text does not reach the scroll and the
		// scrollbar stays hidden.
		filter.lockToggle.isOn = true;
		filter.input = () => "a\nb\n";
		Engine.Seconds(2);
		Assert.False(scroll._scrollBar.gameObject.activeSelf);
		Assert.Equal(string.Empty, scroll.text);

		// Once unlocked, the text shows within two seconds, and the 300-high text rect sits at
		// anchored y 150.
		filter.lockToggle.isOn = false;
		Engine.Seconds(2);
		Assert.Equal("a\nb\n", scroll.text);
		Assert.Equal(150f, rect.anchoredPosition.y);
	}

	[Fact]
	public void ToggleImageShowsOnlyWhileTheToggleIsOff()
	{
		// The toggle's image is hidden while the toggle is on and shows as [Off] once it is off.
		string output = HostRun.Run("click Settings\nshow\ntoggle /MenuController/SettingsMenu/autoGraphicsConfigToggle off\nshow");
		Assert.Contains("\"Automatic Graphics\" on", HostRun.Shows(output)[0]);
		Assert.Contains("\"Automatic Graphics\" [Off] off", HostRun.LastShow(output));
	}

	/// <summary>
	/// Opens dialogs directly on the menu controller between host commands. The offline ad menu's
	/// ad button opens the store page. By the time the active menu is checked after exit,
	/// fullScreenAdOnClose has run and no menu is left.
	/// </summary>
	static IEnumerable<string> Dialogs(List<string> seen)
	{
		yield return "wait 1";
		MenuController menus = GameSession.menuController;
		GameSession.adUtility.fullScreenAdOnClose = () => seen.Add("ad closed");
		menus.showOfflineAdMenu();
		// One frame passes after each direct open before the menu is shown or clicked.
		yield return "frames 1";
		yield return "show";
		yield return "click adButton";
		yield return "click exitButton";
		seen.Add(menus.activeMenu == null ? "no menu" : menus.activeMenu.name);
		menus.showWaitMenu();
		yield return "frames 1";
		yield return "click cancelButton"; // no one waits for it: nothing happens
		// The handler is set only now, so only the second cancel records "cancelled".
		menus.waitMenu.onCancel = () => seen.Add("cancelled");
		yield return "show";
		yield return "click cancelButton";
	}

	[Fact]
	public void OfflineAdAndWaitMenusOpenForOtherCallers()
	{
		List<string> seen = new List<string>();
		string output = FreshGame.Run(Dialogs(seen));
		Assert.Contains("menu: OfflineAdMenu", output);
		Assert.Contains("[Application] OpenURL https://play.google.com/store/apps/details?id=", output);
		Assert.Contains("WaitMenu/infoText : Please wait...", output);
		Assert.Equal(new[] { "ad closed", "no menu", "cancelled" }, seen);
		Assert.DoesNotContain("Exception", output);
	}
}
