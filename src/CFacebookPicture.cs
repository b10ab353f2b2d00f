/*
 * Shares one static map of texture URLs to downloaded textures across the whole app; clear()
 * empties it.
 */
using UnityEngine;
using System.Collections.Generic;


public class CFacebookPicture {

    //========== [static 변수 선언부]
    public static Dictionary<string, Texture2D> cache = new Dictionary<string, Texture2D>();
    //==========



    //========== [static 함수 선언부]
    public static void clear()
    {
        cache.Clear();
    }
    //==========
}
