using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 텍스쳐 다운 로드
/// </summary>
[RequireComponent(typeof(UITexture))]
public class TextureDownloader : MonoBehaviour {

    //========== [변수 선언부]
    public string url = string.Empty;
    public bool pixelPerfect = false;
    //==========



    //========== [함수 선언부]
	public void start_download()
	{
		if( gameObject.activeInHierarchy )
		{
            // Only one download runs per component, because a new request cancels the earlier
            // one, whether or not its own address is cached.
            StopAllCoroutines();

            // A cached null entry shows nothing and starts no download.
            if (CFacebookPicture.cache.ContainsKey(url))
            {
                var texture = CFacebookPicture.cache[url];

                if (texture != null)
                {
                    update_texture(texture);
                }
            }
            else
            {
                StartCoroutine( routine_download() );
            }
		}
    }

    private IEnumerator routine_download()
    {
		var www = new WWW( url );
		
		yield return www;
		
		if( string.IsNullOrEmpty( www.error ) )
		{
			var texture = www.texture;
			
            if( texture != null )
			{
                update_texture(texture);

                // Only successful downloads are cached, so a failed URL is tried again on the next
                // call.
                CFacebookPicture.cache[ url ] = texture;
            }
		}

		www.Dispose();
	}

    private void update_texture(Texture2D texture)
    {
        var uiTexture = GetComponent<UITexture>();
        uiTexture.mainTexture = texture;
        if (pixelPerfect)
        {
            uiTexture.MakePixelPerfect();
        }
    }
    //==========
	
}
