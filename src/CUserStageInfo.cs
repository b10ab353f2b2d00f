using UnityEngine;


[System.Serializable]
public class CUserStageInfo
{
    //========== [변수 선언부]
    /// <summary>
    /// n-1 스테이지 클리어 했을때 다음 스테이지가 됩니다.
    /// </summary>
    public int stage_num;
    /// <summary>
    /// A short holds wave numbers up to 32767.
    /// </summary>
    public short wave_num;
    //==========
}
