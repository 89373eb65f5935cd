/*
 * Colors a UI Text by GameSession.parkingTimer, blending between neighbouring colors entries
 * matched to times entries. nextIndex moves up at most one entry per frame, and past the last time
 * the final color is shown. reset starts again at the first interval.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ParkingTimerColorChanger : MonoBehaviour {

    public float changeStart = 0.75f;
    public float changeColorPow = 3.0f;
    public List<float> times = new List<float>();
    public List<Color> colors = new List<Color>();

    // data

    private int nextIndex = 1;

    public void reset() {
        nextIndex = 1;
    }

    void Update() {
        if (nextIndex < times.Count && times[nextIndex] < GameSession.parkingTimer) {
            nextIndex++;
        }
        if (nextIndex == times.Count) {
            GetComponent<Text>().color = colors[colors.Count - 1];
            return;
        }

        float nextTime = times[nextIndex];
        // Blending starts changeStart of the way through the interval: with times 0 and 10 and
        // 0.75, it starts at 7.5, and at 8.75, k is (1.25/2.5)^3 = 0.125.
        float colorChangeTime = (1 - changeStart) * times[nextIndex - 1] + changeStart * times[nextIndex];
        Color diff = colors[nextIndex] - colors[nextIndex - 1];
        float k = 0;

        if (GameSession.parkingTimer > colorChangeTime) {
            k = Mathf.Pow((GameSession.parkingTimer - colorChangeTime) / (nextTime - colorChangeTime), changeColorPow);
        }

        Color newColor = colors[nextIndex - 1] + diff * k;
        newColor.a = 1;
        GetComponent<Text>().color = newColor;
    }
}
