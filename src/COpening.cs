using UnityEngine;

/// <summary>
/// The intro scene played once before the first battle. It films with its own camera, so the game's
/// main camera is switched off while it plays; restore switches it back before the intro is
/// destroyed.
/// </summary>
public class COpening : MonoBehaviour
{
    //========== [멤버 변수 선언부]
    private GameObject game_camera;
    //==========



    //========== [함수 선언부]
    void Awake()
    {
        Camera main = Camera.main;
        if (main != null && main.transform.root != transform.root)
        {
            game_camera = main.gameObject;
            game_camera.SetActive(false);
        }
    }

    public void restore()
    {
        if (game_camera != null)
        {
            game_camera.SetActive(true);
        }
    }
    //==========
}
