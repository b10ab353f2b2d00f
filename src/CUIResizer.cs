/*
 * Sets the first child camera's orthographic size from the screen's height-to-width ratio when
 * this object wakes, and also offers a clamped ratio value for a 3D camera.
 */
using UnityEngine;

/// <summary>
/// UIResizer
/// </summary>
public class CUIResizer : MonoBehaviour {

    //========== [unit functions]
    private void Awake()
    {
        resize(GetComponentInChildren<Camera>());
    }
    //==========


    //========== [my functions]

    /// <summary>
    /// UI 카메라 크기 리사이징
    /// </summary>
    public void resize(Camera ui_camera)
    {
        ui_camera.orthographicSize = get_resize_ratio();
    }

    public float get_3dcamera_ratio()
    {
        var height_to_width = (float)Screen.height / (float)Screen.width;
        var origin_width = 33.75f;
        
        // Example: 1080x1920 gives 1.778 x 33.75 = 60; 1080x2340 gives 73.1, which is clamped to
        // 67.
        return Mathf.Clamp(height_to_width * origin_width, 60f, 67f);
    }

    public float get_resize_ratio()
    {
        var ratio = 1f;
        var wide_limit = 16f / 9f;

        var height_to_width = (float)Screen.height / (float)Screen.width;
        Debug.LogFormat("width {0}, height {1}, ratio {2}", Screen.width, Screen.height, height_to_width);
        if (wide_limit < height_to_width)
        {
            // Only screens taller than 16:9 grow, e.g. 1080x2340 gives 2.167 / 1.778 = 1.219;
            // wider screens keep 1.
            ratio = height_to_width / wide_limit;
        }

        return ratio;
    }
    //==========
}
