using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 오브젝트 풀(템플릿 클래스 임)
/// </summary>
/// <typeparam name="T"></typeparam>
public class CGameObjectpool<T> where T : class {
 
    //========== [멤버 변수 선언부]
    private short count;                    // 생성할 갯수
    private T original;                     // Instantiate 할 prefab
    private Func create_fn;                 // 오브젝트 push할 때 처리할 함수 포인터
    private Stack<T> objects;               // 오브젝트 풀
    //==========



    //========== [델리게이트 형식 선언부]
    public delegate T Func(T original);
    //==========



    //========== [생성자 정의부]
    public CGameObjectpool(short count, T original, Func fn)
    {
        this.count = count;
        this.create_fn = fn;
        this.original = original;
        // The pool is filled with count objects right away.
        this.objects = new Stack<T>(this.count);

        allocate();
    }
    //==========



    //========== [member 함수 선언부]
    /// <summary>
    /// 오브젝트 생성해서 오브젝트 풀에 push
    /// </summary>
    void allocate()
    {
        for (int i = 0; i < count; ++i)
        {
            // create_fn gets the same original every time and must return the new object.
            objects.Push(create_fn(original));
        }
    }

    /// <summary>
    /// 오브젝트 pop
    /// </summary>
    public T pop()
    {
        if (objects.Count <= 0)
        {
            // An empty pool grows by another count objects. With count 0 nothing is added and Pop
            // throws.
            allocate();
        }

        return objects.Pop();
    }

    /// <summary>
    /// 오브젝트 push
    /// </summary>
    public void push(T obj)
    {
        // Contains is a linear scan, and a second push of the same object is refused.
        if (objects.Contains(obj))
        {
            Debug.LogError("already exist!");
            return;
        }

        objects.Push(obj);
    }
    //==========    
}
