using System.Collections;
using UnityEngine;

/// <summary>
/// Marks a special zombie by its look: the golden zombie, a boss (Black) or a big boss (Red). The
/// zombie's renderers take the material of the kind, and its effect object is shown.
/// </summary>
public class CZombieUpgrade : MonoBehaviour
{
    public enum ZombieUpgradeType
    {
        Golden,
        Black,
        Red,
    }

    //========== [멤버 변수 선언부]
    public Renderer[] targets;
    /// <summary>
    /// One per ZombieUpgradeType, in its order.
    /// </summary>
    public Material[] materials;
    public GameObject[] effects;
    //==========



    //========== [함수 선언부]
    /// <summary>
    /// The look changes at once, in the frame the zombie is made, so CHitInteraction keeps it as
    /// the zombie's own material when it starts.
    /// </summary>
    public IEnumerator turn_on(ZombieUpgradeType type)
    {
        int index = (int)type;

        if (materials != null && index < materials.Length && materials[index] != null && targets != null)
        {
            foreach (Renderer target in targets)
            {
                target.material = materials[index];
            }
        }

        if (effects != null && index < effects.Length && effects[index] != null)
        {
            effects[index].SetActive(true);
        }

        yield break;
    }
    //==========
}
