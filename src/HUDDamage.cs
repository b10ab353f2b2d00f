/*
 * Shows a pooled floating damage number on the HUD. One of seven child labels is picked by damage
 * type and critical flag. The label fades out while the number jitters sideways and rises, and it
 * then returns to the HUD_damage pool. Awake caches the labels and hides the object, and show
 * turns it back on.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;

public class HUDDamage : MonoBehaviour
{
    TextMeshPro damage_less;
    TextMeshPro damage_less_critical;
    TextMeshPro damage;
    TextMeshPro damage_critical;
    TextMeshPro damage_more;
    TextMeshPro damage_more_critical;
    TextMeshPro damage_dot;

    public enum Type
    {
        Less,
        Normal,
        More,
        DOT
    }

    private void Awake()
    {
        damage_less = transform.Find("damage_less").GetComponent<TextMeshPro>();
        damage_less_critical = transform.Find("damage_less_critical").GetComponent<TextMeshPro>();
        damage = transform.Find("damage").GetComponent<TextMeshPro>();
        damage_critical = transform.Find("damage_critical").GetComponent<TextMeshPro>();
        damage_more = transform.Find("damage_more").GetComponent<TextMeshPro>();
        damage_more_critical = transform.Find("damage_more_critical").GetComponent<TextMeshPro>();
        damage_dot = transform.Find("damage_dot").GetComponent<TextMeshPro>();

        // Starts hidden; show turns it back on each time it is used.
        gameObject.SetActive(false);

        DOTween.Init();
    }

    /// <summary>
    /// Hides every label and resets scale, because a pooled instance may still carry the label and
    /// scale from its last use.
    /// </summary>
    private void refresh()
    {
        damage_less.gameObject.SetActive(false);
        damage_less_critical.gameObject.SetActive(false);
        damage.gameObject.SetActive(false);
        damage_critical.gameObject.SetActive(false);
        damage_more.gameObject.SetActive(false);
        damage_more_critical.gameObject.SetActive(false);
        damage_dot.gameObject.SetActive(false);

        transform.localScale = Vector3.one;
    }

    public void show(Type type, bool critical, string text, Vector3 position)
    {
        transform.parent = HUDRoot.Instance.transform;
        gameObject.SetActive(true);

        refresh();

        // DOT ignores the critical flag. Criticals and DOT both get a scale punch to 3x for 0.1
        // seconds, and two yoyo loops bring the scale back to 1 after 0.2 seconds.
        if (type == Type.Less)
        {
            if (critical)
            {
                damage_less_critical.gameObject.SetActive(true);
                damage_less_critical.text = text;
                // Alpha is reset to 1 because the previous use faded it to 0. The fade waits 0.2
                // seconds and then runs for 0.8 seconds, so it finishes at 1.0 seconds.
                damage_less_critical.alpha = 1f;
                DOTween.ToAlpha(() => damage_less_critical.color, (c) => damage_less_critical.color = c, 0, 0.8f).SetDelay(0.2f);
                transform.DOScale(new Vector3(3, 3, 1), 0.1f).SetLoops(2, LoopType.Yoyo);
            }
            else
            {
                damage_less.gameObject.SetActive(true);
                damage_less.text = text;
                damage_less.alpha = 1f;
                DOTween.ToAlpha(() => damage_less.color, (c) => damage_less.color = c, 0, 0.8f).SetDelay(0.2f);
            }
        }
        else if (type == Type.Normal)
        {
            if (critical)
            {
                damage_critical.gameObject.SetActive(true);
                damage_critical.text = text;
                damage_critical.alpha = 1f;
                DOTween.ToAlpha(() => damage_critical.color, (c) => damage_critical.color = c, 0, 0.8f).SetDelay(0.2f);
                transform.DOScale(new Vector3(3, 3, 1), 0.1f).SetLoops(2, LoopType.Yoyo);
            }
            else
            {
                damage.gameObject.SetActive(true);
                damage.text = text;
                damage.alpha = 1f;
                DOTween.ToAlpha(() => damage.color, (c) => damage.color = c, 0, 0.8f).SetDelay(0.2f);
            }
        }
        else if (type == Type.More)
        {
            if (critical)
            {
                damage_more_critical.gameObject.SetActive(true);
                damage_more_critical.text = text;
                damage_more_critical.alpha = 1f;
                DOTween.ToAlpha(() => damage_more_critical.color, (c) => damage_more_critical.color = c, 0, 0.8f).SetDelay(0.2f);
                transform.DOScale(new Vector3(3, 3, 1), 0.1f).SetLoops(2, LoopType.Yoyo);
            }
            else
            {
                damage_more.gameObject.SetActive(true);
                damage_more.text = text;
                damage_more.alpha = 1f;
                DOTween.ToAlpha(() => damage_more.color, (c) => damage_more.color = c, 0, 0.8f).SetDelay(0.2f);
            }
        }
        else if (type == Type.DOT)
        {
            damage_dot.gameObject.SetActive(true);
            damage_dot.text = text;
            damage_dot.alpha = 1f;
            DOTween.ToAlpha(() => damage_dot.color, (c) => damage_dot.color = c, 0, 0.8f).SetDelay(0.2f);
            transform.DOScale(new Vector3(3, 3, 1), 0.1f).SetLoops(2, LoopType.Yoyo);
        }

        // Uses the same viewport mapping as the coin, so the depth is dropped here as well.
        Vector2 pos = Camera.main.WorldToViewportPoint(position);
        transform.position = HUDRoot.hud_camera.ViewportToWorldPoint(pos);

        float orign_x = transform.localPosition.x;
        float orign_y = transform.localPosition.y;

        // After 0.05 seconds, a random sideways shift of up to 0.3 either way runs over 0.1
        // seconds.
        transform.DOLocalMoveX(orign_x + Random.Range(-0.3f, 0.3f), 0.1f).SetEase(Ease.Linear).SetDelay(0.05f);
        // Rises 3.8 units over 0.7 seconds. With the 0.35-second wait below, the object goes back
        // to the pool at about 1.05 seconds, after the fade has ended at 1.0 seconds.
        transform.DOLocalMoveY(orign_y + 3.8f, 0.7f).SetEase(Ease.Linear).OnComplete(() =>
        {
            StartCoroutine(destroy_object());
        });
    }

    IEnumerator destroy_object()
    {
        yield return new WaitForSeconds(0.35f);

        FastPoolManager.GetPool(RSC.Get("HUD_damage")).FastDestroy(gameObject);
    }
}
