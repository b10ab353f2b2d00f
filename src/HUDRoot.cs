/*
 * Shares the HUD root transform and the HUD camera that HUDCoin and HUDDamage use for placement.
 */
using UnityEngine;

public class HUDRoot : MonoBehaviour
{
    public static HUDRoot Instance;
    public static Camera hud_camera;

    private void Awake()
    {
        Instance = this;
        hud_camera = transform.Find("Camera").GetComponent<Camera>();        
    }
}
