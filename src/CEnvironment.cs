using UnityEngine;

/// <summary>
/// The map's scenery parts whose look CStageLightingManager changes with the weather and time of
/// day. Each part is a child named like its Type, unless the map sets it in objects (by Type order).
/// </summary>
public class CEnvironment : CSingletonMonobehaviour<CEnvironment>
{
    public enum Type
    {
        Ground,
        Prop,
        Sky,
        Star,
        Cloud,
        Ground_Rain,
    }

    //========== [멤버 변수 선언부]
    [SerializeField] private GameObject[] objects;
    //==========



    //========== [함수 선언부]
    public GameObject get_object(Type type)
    {
        int index = (int)type;
        if (objects != null && index < objects.Length && objects[index] != null)
        {
            return objects[index];
        }

        Transform child = transform.Find(type.ToString());
        return child != null ? child.gameObject : null;
    }
    //==========
}
