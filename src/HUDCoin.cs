/*
 * Pops up a pooled coin label on the HUD at a world position, drifts it upward briefly, and then
 * returns it to the HUD_coin pool.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class HUDCoin : MonoBehaviour
{
    public void show(string text, Vector3 position)
    {
        transform.parent = HUDRoot.Instance.transform;
        gameObject.SetActive(true);

        transform.Find("Label").GetComponent<TextMeshPro>().text = string.Format("<sprite=\"HUD\" index=0> {0}", text);

        // The world point is mapped to main-camera viewport coordinates and then into the HUD
        // camera. Assigning it to a Vector2 drops the depth, so the conversion uses a depth of
        // zero.
        Vector2 pos = Camera.main.WorldToViewportPoint(position);
        transform.position = HUDRoot.hud_camera.ViewportToWorldPoint(pos);
        float orign_y = transform.localPosition.y;

        // Rises 0.1 local units over 0.5 seconds, then returns to the pool.
        transform.DOLocalMoveY(orign_y + 0.1f, 0.5f).OnComplete(() =>
        {
            destroy();
        });
    }

    void destroy()
    {
        FastPoolManager.GetPool(RSC.Get("HUD_coin")).FastDestroy(gameObject);
    }
}
