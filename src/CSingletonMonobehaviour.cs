using UnityEngine;

/// <summary>
/// 싱글턴 상속받아서 타입 첨부하여 unity 에서 사용할 수 있도록 만든 친구입니다.
/// </summary>
/// <typeparam name="T"></typeparam>
public abstract class CSingletonMonobehaviour<T> : MonoBehaviour where T : MonoBehaviour {

    //========== [멤버 변수 선언부]
    private static T instance;
    //==========



    //========== [멤버 변수 선언부]
    public static T Instance
    {
        get
        {
            if ( null == instance) {
                // First access searches the loaded scenes. If none is found, a new GameObject
                // named after the type is created to hold one.
                instance = FindObjectOfType(typeof(T)) as T;
                // 이미 추가되어 있는 인스턴스가 아입니다.
                if (null == instance) {
                    // 새로운 gameObject를 생성하고 T형식의 Component를 추가하고 getter를 할때 마다 
                    // C++의 static 메소드들처럼 static을 uniqueInstance만들어서 get , set 하도록 합니다.
                    GameObject go = new GameObject(typeof(T).Name);
                    instance = go.AddComponent<T>();
                }
            }
            // The found reference is kept and reused on later calls.
            return instance;
        }
    }
    //==========
}
