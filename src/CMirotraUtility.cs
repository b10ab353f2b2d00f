/*
 * Static helpers for Unity and platform work: child lookup, time and number formatting, colour
 * conversion, saturating arithmetic, Android intents and NGUI scrolling. The methods do not call
 * each other, apart from the set_parent overload. The only shared state is data_path, which is
 * filled on the first get_documents_path call and reused after that.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Diagnostics;

/// <summary>
/// 기능성 메소드들 모아놓는 곳
/// </summary>
public class CMirotraUtility {

    //========== [static 상수 선언부]
    public static readonly string ZERO = "0";

    /// <summary>
    /// An empty string means the path has not been worked out yet, and get_documents_path tests for
    /// that.
    /// </summary>
    private static string data_path = string.Empty;
    //==========



    //========== [static 함수 선언부]

    /// <summary>
    /// obj_name 이름인 gameobject 반환
    /// </summary>
    public static GameObject find_about_all_children(GameObject parent, string obj_name)
    {
        // Passing true also includes inactive children, and the result includes parent itself.
        Transform[] allChildren = parent.GetComponentsInChildren<Transform>(true);

        // Returns the first match in hierarchy order, so if names repeat the later objects are
        // never returned.
        foreach(Transform child in allChildren)
        {
            if (child.name == obj_name)
            {
                return child.gameObject;
            }
        }
        return null;
    }


    /// <summary>
    /// Example: 125 minutes gives "02:05"; 6000 minutes gives "100:00", because "00" pads but never
    /// truncates.
    /// </summary>
    public static string convert_to_time(long total_min)
    {
        // 시간은 2자리가 넘어가면?
        string hour = (total_min / 60).ToString("00");

        string minute = ((int)(total_min % 60)).ToString("00");

        return string.Format("{0}:{1}", hour, minute);
    }

    public static string convert_to_time_v2(long total_sec)
    {
        // TimeSpan formats as hh:mm:ss, so 3725 gives "01:02:05"; a day or more gets a "d."
        // prefix.
        var time_span = TimeSpan.FromSeconds(total_sec);
        return time_span.ToString();
    }

    public static string convert_to_time_v3(long total_sec)
    {
        if (total_sec >= 3600)
        {
            // Rounds hours up, so 3601 seconds gives 1.0003, which becomes "2h".
            return string.Format("{0}h", Mathf.CeilToInt(total_sec / 3600.0f));
        }
        
        // Under an hour the result is mm:ss, e.g. 125 gives "02:05".
        string minute = ((int)(total_sec / 60)).ToString("00");
        string second = ((int)(total_sec % 60)).ToString("00");

        return string.Format("{0}:{1}", minute, second);
    }

    public static string convert_to_time_v4(long total_sec)
    {
        if (total_sec >= 3600)
        {
            // 시간은 2자리가 넘어가면?
            string hour = (total_sec / 3600).ToString("00");

            // Example: 3725 seconds gives hour "01"; 125 seconds remain, giving minute "02" and
            // the string "01h 02m". Leftover seconds are dropped.
            int remain_min = (int)(total_sec % 3600);
            string minute = (remain_min / 60).ToString("00");

            return string.Format("{0}h {1}m", hour, minute);
        }

        string minutes = ((int)(total_sec / 60)).ToString("00");
        string seconds = ((int)(total_sec % 60)).ToString("00");

        return string.Format("{0}:{1}", minutes, seconds);
    }

    /// <summary>
    /// 다른 어플리케이션에서 열 수 있는 경로를 반환함
    /// </summary>
    public static string get_documents_path()
    {
        // Computes the path once per run and caches it in data_path.
        if (data_path.Length <= 0)
        {
            string path = Application.dataPath;
            if (Application.platform == RuntimePlatform.Android)
			{
				path = Application.persistentDataPath;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// On iOS dataPath ends in "/Data", so cutting five characters leaves the app
				// bundle folder.
				path = path.Substring(0, path.Length - 5);
            }
            else
            {
                // On other platforms the last path segment is removed, so the result is the parent
                // of the data folder.
                path = path.Substring(0, path.LastIndexOf("/"));
            }

            UnityEngine.Debug.Log("platform path : " + path);

            data_path = path;
        }

        return data_path;
    }

    /// <summary>
    /// 어플리케이션을 종료 시킴
    /// </summary>
    public static void quit()
    {
        // Disposes each ProcessThread object of the current process before asking Unity to quit.
        ProcessThreadCollection ptc = Process.GetCurrentProcess().Threads;

        foreach (ProcessThread pt in ptc)
        {
            pt.Dispose();
        }

        Application.Quit();
    }

    public static IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;

        // Uses realtimeSinceStartup, so the wait ignores Time.timeScale and still ends while the
        // game is paused with a timescale of 0.
        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }

    public static Color BYTE2COLOR(byte r, byte g, byte b)
    {
        // Maps each 0–255 byte to 0–1, e.g. 128 becomes about 0.502; alpha is left at 1.
        return new Color(r/255f, g/255f, b/255f);
    }

	public static void share_image_from(string path, string text)
	{
       
        // 안드로이드 에서의 공유하기 기능
		if( Application.platform == RuntimePlatform.Android )
		{
			// Each using var releases its Java reference when the Android branch exits.
			using var intent_class = new AndroidJavaClass("android.content.Intent");
			using var intent_object = new AndroidJavaObject("android.content.Intent");

			intent_object.Call<AndroidJavaObject>("setAction", intent_class.GetStatic<string>("ACTION_SEND"));
			intent_object.Call<AndroidJavaObject>("setType", "image/png");

			using var uri_class = new AndroidJavaClass("android.net.Uri");
			using var uri_object = uri_class.CallStatic<AndroidJavaObject>("parse", "file://" + path);
			intent_object.Call<AndroidJavaObject>("putExtra", intent_class.GetStatic<string>("EXTRA_STREAM"), uri_object);

			intent_object.Call<AndroidJavaObject>("putExtra", intent_class.GetStatic<string>("EXTRA_SUBJECT"), "homerunking");
			intent_object.Call<AndroidJavaObject>("putExtra", intent_class.GetStatic<string>("EXTRA_TEXT"), text);

			using var unity_class = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            using var currentActivity = unity_class.GetStatic<AndroidJavaObject>("currentActivity");
			// Wraps the send intent in a chooser that uses text as its title, so the user picks
			// the target app.
			using var chooser_object = intent_class.CallStatic<AndroidJavaObject>("createChooser", intent_object, text);

            currentActivity.Call("startActivity", chooser_object);
        }

	}

    /// <summary>
    /// 안드로이드 OS 환결설정으로 이동
    /// </summary>
    public static void application_details_settings()
    {
        // Any exception from the Java bridge calls is logged, not rethrown.
        try
        {
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    string packageName = currentActivity.Call<string>("getPackageName");
                    using (AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri"))
                    {

                        // Builds a package: URI for this app so the settings screen opens on the
                        // app's own details page.
                        using (AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromParts", "package", packageName, null))
                        {
                            using (AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", "android.settings.APPLICATION_DETAILS_SETTINGS", uriObject))
                            {
                                intentObject.Call<AndroidJavaObject>("addCategory", "android.intent.category.DEFAULT");
                                intentObject.Call<AndroidJavaObject>("setFlags", 0x10000000);
                                currentActivity.Call("startActivity", intentObject);
                            }
                        }
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.LogException(e);
        }
    }

    public static void set_parent(Transform target, Transform parent)
    {
        // Defaults: zero local position and rotation, unit scale.
        set_parent(target, parent, Vector3.zero, Vector3.zero, Vector3.one);
    }

    public static void set_parent(Transform target, Transform parent, Vector3 local_pos, Vector3 local_euler, Vector3 local_scale)
    {
        // Local values are written after parenting, because changing parent keeps world pose and
        // would otherwise change them.
        target.parent = parent;
        target.localPosition = local_pos;
        target.localEulerAngles = local_euler;
        target.localScale = local_scale;
    }

    public static string colorToHex(Color32 color)
    {
        // Alpha is dropped and digits are uppercase, e.g. (255,128,0) gives "FF8000".
        string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
        return hex;
    }

    public static Color hexToColor(string hex)
    {
        // Removes "0x" and "#" anywhere in the string, not only as a prefix.
        hex = hex.Replace("0x", string.Empty);
        hex = hex.Replace("#", string.Empty);
        byte a = 255;
        // Needs at least six hex digits: a shorter string makes Substring throw, and a non-hex
        // character makes byte.Parse throw.
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        // Only exactly eight digits read alpha; any other length keeps 255.
        if (hex.Length == 8)
        {
            a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        }
        return new Color32(r, g, b, a);
    }

    public static string convert_to_comma(int num)
    {
        // "n0" groups digits by the current culture with no decimals, e.g. 1234567 gives
        // "1,234,567" under en-US.
        return string.Format("{0:n0}", num);
    }

    /// <summary>
    /// 증가분만큼 계산된 int 범위 값을 반환(US: int clamp)
    /// </summary>
    public static int increase_value(int current_value, int increase)
    {
        // 감소 브랜치
        if (increase <= 0)
        {
            // Decreases stop at 0, e.g. current 3 with increase -5 gives 0.
            if (current_value + increase <= 0)
            {
                current_value = 0;
            }
            else
            {
                current_value += increase;
            }
            return current_value;
        }

        //========== [증가 브랜치]
        // 최대치인 경우
        if (current_value >= int.MaxValue)
        {
            return current_value;
        }
        
        // For increases, a current value at or below 0 is replaced by the increase itself, e.g.
        // current -10 with increase 5 gives 5.
        int check_max_value = int.MaxValue - increase;

        // 1차 최소치 검사
        if (current_value <= 0)
        {
            current_value = increase;
            return current_value;
        }
        
        // 2차 최대치 검사
        if ((current_value + increase) <= current_value)
        {
            current_value = int.MaxValue;
            return current_value;
        }

        current_value += increase;
        return current_value;
    }
    
    /// <summary>
    /// 증가분만큼 계산된 long 범위 값을 반환(US: int clamp)
    /// </summary>
    public static long increase_value(long current_value, long increase)
    {
        // 감소 브랜치
        if (increase <= 0)
        {
            if (current_value + increase <= 0)
            {
                current_value = 0;
            }
            else
            {
                current_value += increase;
            }
            return current_value;
        }

        //========== [증가 브랜치]
        // 최대치인 경우
        if (current_value >= long.MaxValue)
        {
            return current_value;
        }

        // The long overload follows the same rules as the int one: floor at 0, negative current
        // replaced by the increase, and wraparound detected and saturated to long.MaxValue.
        long check_max_value = long.MaxValue - increase;

        // 1차 최소치 검사
        if (current_value <= 0)
        {
            current_value = increase;
            return current_value;
        }

        // 2차 최대치 검사
        if ((current_value + increase) <= current_value)
        {
            current_value = long.MaxValue;
            return current_value;
        }

        current_value += increase;
        return current_value;
    }

    /// <summary>
    /// 증가분만큼 계산된 float 범위 값을 반환(US: int clamp)
    /// </summary>
    public static float increase_value(float current_value, float increase)
    {
        // 감소 브랜치
        if (increase <= 0)
        {
            if (current_value + increase <= 0)
            {
                current_value = 0;
            }
            else
            {
                current_value += increase;
            }
            return current_value;
        }

        //========== [증가 브랜치]
        // 최대치인 경우
        if (current_value >= float.MaxValue)
        {
            return current_value;
        }

        // The float overload uses the same branches, but saturates to float.MaxValue whenever the
        // sum does not exceed the current value.
        float check_max_value = float.MaxValue - increase;

        // 1차 최소치 검사
        if (current_value <= 0)
        {
            current_value = increase;
            return current_value;
        }

        // 2차 최대치 검사
        if ((current_value + increase) <= current_value)
        {
            current_value = float.MaxValue;
            return current_value;
        }

        current_value += increase;
        return current_value;
    }

    public static short increase_value(short current_value, short increase)
    {
        // 감소 브랜치
        if (increase <= 0)
        {
            if (current_value + increase <= 0)
            {
                current_value = 0;
            }
            else
            {
                current_value += increase;
            }
            return current_value;
        }

        //========== [증가 브랜치]
        // 최대치인 경우
        if (current_value >= short.MaxValue)
        {
            return current_value;
        }

        // The short overload uses the same branches; the existing cast below is what exposes
        // wraparound for short.
        short check_max_value = (short)(short.MaxValue - increase);

        // 1차 최소치 검사
        if (current_value <= 0)
        {
            current_value = increase;
            return current_value;
        }

        // 2차 최대치 검사
        // short operands add as int; the cast back to short lets an overflow wrap and be caught.
        if ((short)(current_value + increase) <= current_value)
        {
            current_value = short.MaxValue;
            return current_value;
        }

        current_value += increase;
        return current_value;
    }

    /// <summary>
    /// 페이스북 유저 아이디로 그림 접근 주소 반환
    /// </summary>
    public static string make_facebook_picture_url(string id)
    {
        // The id is inserted as-is into a Graph API small profile picture URL.
        return string.Format("https://graph.facebook.com/{0}/picture?type=small", id);
    }

    /// <summary>
    /// UIScrollView 의 타겟 위치로 이동시킴
    /// </summary>
    public static void ngui_scroll_to_target(UIScrollView scroll_view, Vector3 target_position, float strength)
    {
        // 구현 참고: http://answers.unity3d.com/questions/906857/ngui-manually-control-pan-in-scrollview.html
        UIPanel panel = NGUITools.FindInParents<UIPanel>(scroll_view.gameObject);

        // 로컬 좌표계를 기준으로 계산됨.
        var position = -panel.cachedTransform.InverseTransformPoint(target_position);

        if (!scroll_view.canMoveHorizontally)
        {
            // Axes the scroll view cannot move along keep the panel's current local position.
            position.x = panel.cachedTransform.localPosition.x;
        }

        if (!scroll_view.canMoveVertically)
        {
            position.y = panel.cachedTransform.localPosition.y;
        }

        // SpringPanel animates toward the position; strength sets how fast it gets there.
        SpringPanel.Begin(panel.cachedGameObject, position, strength);
    }

    /// <summary>
    /// UTF8 인코딩하여 반환
    /// </summary>
    public static string encoding_UTF8(string message)
    {
        // Encodes with the platform default encoding, then decodes those bytes as UTF-8.
        byte[] unicodeBytes = System.Text.Encoding.Default.GetBytes(message);
        return System.Text.Encoding.UTF8.GetString(unicodeBytes);
    }

    /// <summary>
    /// 레이어와 자식들 레이어도 바꿔줌
    /// </summary>
    public static void change_layer(GameObject obj, int layer)
    {
        // Without includeInactive, inactive children keep their old layer; obj itself is included
        // when active.
        var trans = obj.transform.GetComponentsInChildren<Transform>();
        foreach (var tr in trans)
        {
            tr.gameObject.layer = layer;
        }
    }
    //==========
}
