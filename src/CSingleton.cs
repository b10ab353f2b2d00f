using UnityEngine;

/// <summary>
/// Unity 상에서 구현하기 쉽도록 템플릿으로 만든 친구
/// </summary>
public abstract class CSingleton<T> where T : class, new() {

    //========== [멤버 변수 선언부]
	private static T instance;
    //==========



    //========== [멤버 변수 선언부]
	public static T Instance {
		get {
			if (instance == null) {
				// Created lazily on first access through the parameterless constructor.
				instance = new T ();
			}
			return instance;
		}
    }
    //==========	
}
