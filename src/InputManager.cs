using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The driving screen's controls under the parking interface and the screen inputs (touches, or
/// the mouse when there are none) that CameraOrbit follows.
/// </summary>
public static class InputManager
{
	public class ScreenInput
	{
		public Vector2 pos;
		public Vector2 pos_old;
		public bool newInput; // first frame: pos_old is not valid yet
	}

	// by input id: the touch fingerId, 0 for the mouse
	public static Dictionary<int, ScreenInput> screenInputList = new Dictionary<int, ScreenInput>();
	public static int screenInputList_First = -1;

	private static GameObject drivingControls;
	public static Button button_Camera_Mode1;
	public static Text text_cameraNo;

	public static void init()
	{
		Transform controls = GameSession.parkingInterface.transform.Find("DORVANEX_Canvas/DrivingControls");
		drivingControls = controls.gameObject;
		button_Camera_Mode1 = controls.Find("Button_Camera_Mode1").GetComponent<Button>();
		text_cameraNo = controls.Find("Text_CameraNo").GetComponent<Text>();

		controls.Find("Button_Camera").GetComponent<Button>().onClick.AddListener(() => {
			PlayerData.cameraName = CamManager.getNextCameraName(PlayerData.cameraName);
			GameSession.camManager.ChangeCamera(PlayerData.cameraName);
		});
		button_Camera_Mode1.onClick.AddListener(() => {
			GameSession.camManager.ChangeMode(1);
		});

		reset();
		show_GUI(false);
	}

	public static void reset()
	{
		screenInputList.Clear();
		screenInputList_First = -1;
	}

	public static void show_GUI(bool show)
	{
		if (drivingControls != null)
			drivingControls.SetActive(show);
	}

	/// <summary>
	/// Called once a frame; while paused every input is dropped.
	/// </summary>
	public static void update(bool paused)
	{
		Dictionary<int, Vector2> inputs = new Dictionary<int, Vector2>();
		if (!paused)
		{
			if (Input.touchCount == 0 && Input.GetMouseButton(0))
				inputs[0] = Input.mousePosition;
			foreach (Touch t in Input.touches)
				if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
					inputs[t.fingerId] = t.position;
		}

		foreach (int id in screenInputList.Keys.ToList())
			if (!inputs.ContainsKey(id))
				screenInputList.Remove(id);

		foreach (KeyValuePair<int, Vector2> input in inputs)
		{
			ScreenInput screenInput;
			if (screenInputList.TryGetValue(input.Key, out screenInput))
			{
				screenInput.pos_old = screenInput.pos;
				screenInput.pos = input.Value;
				screenInput.newInput = false;
			}
			else
				screenInputList[input.Key] = new ScreenInput { pos = input.Value, pos_old = input.Value, newInput = true };
		}

		// the first input ends: follow another one still held
		if (!screenInputList.ContainsKey(screenInputList_First))
			screenInputList_First = screenInputList.Count > 0 ? screenInputList.Keys.First() : -1;
	}
}
