/*
 * Shows a health bar by scaling its x axis to percent, so 1 is full and 0 is empty, and activates
 * itself if hidden.
 */
using UnityEngine;

public class HUDHealth : MonoBehaviour
{
    [SerializeField]
    private Transform health;

    public void set_health_gauge(float percent)
    {
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);

        health.transform.localScale = new Vector3(percent, 1, 1);
    }
}
