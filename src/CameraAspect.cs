/*
 * Sets the attached camera's aspect ratio to 1024:600 once, at start.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraAspect : MonoBehaviour
{
    void Start()
    {
        GetComponent<Camera>().aspect = 1024 / 600f;
    }
}
