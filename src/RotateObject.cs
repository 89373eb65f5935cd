using UnityEngine;

public class RotateObject : MonoBehaviour
{
    public bool x = false; // Rotate wheel around the X axis if true
    public bool y = false; // Rotate wheel around the Y axis if true
    public bool z = false; // Rotate wheel around the Z axis if true
    public float speed = 1.0f;
    public void Update()
    {
        // speed is degrees per second on each chosen axis. Unscaled time keeps it turning when
        // Time.timeScale is 0.
        transform.Rotate(new Vector3(x ? speed : 0, y ? speed : 0, z ? speed : 0) * Time.unscaledDeltaTime);
    }
}
