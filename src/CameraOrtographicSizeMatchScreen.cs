/*
 * Enlarges the orthographic camera's size at start when the screen is taller than the 1024:600
 * layout, so the view keeps its designed width.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraOrtographicSizeMatchScreen : MonoBehaviour
{
    void Start()
    {
        float resolutionScaleDelta = 600f / 1024f;
        float resolutionAspectRatio = (float)Screen.height / (float)Screen.width;

        // Wider screens keep their size; e.g. 1024x768 gives 0.75 / 0.586 ≈ 1.28, and scaling the
        // size by that brings the visible width back to 1024 units' worth.
        if (resolutionAspectRatio > resolutionScaleDelta)
        {
            Camera cameraComponent = GetComponent<Camera>();
            cameraComponent.orthographicSize = cameraComponent.orthographicSize * (resolutionAspectRatio / resolutionScaleDelta);
        }
    }
}
