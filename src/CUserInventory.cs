using UnityEngine;

/// <summary>
/// 유저 인벤토리 데이터
/// </summary>
[System.Serializable]
public class CUserInventory
{
}
