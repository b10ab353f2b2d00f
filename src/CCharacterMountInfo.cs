using UnityEngine;

/// <summary>
/// Holds one index per equipment slot, where 0 means empty.
/// </summary>
public class CCharacterMountInfo : MonoBehaviour
{
	public Transform root_weapon;
	public Transform root_weapon_sub;	// not use yet

	public int weapon_idx { get; private set; }
	public int ammo_idx { get; private set; }
	public int accessory_idx { get; private set; }

	/// <summary>
	/// Returns false and changes nothing when the slot is already filled; unmount clears the index,
	/// and for the weapon slot destroys the weapon object too.
	/// </summary>
	public bool mount (EQUIP_GROUP type, int idx)
	{
		bool isMounted = true;

		if (type == EQUIP_GROUP.Weapon) {
			if (weapon_idx == 0) {		// 장착된 무기가 없을 경우 장착함
				weapon_idx = idx;
				// The prefab path is built from the item type's name, and a weapon prefab is
				// created only for the weapon slot.
				string path = "prefab/weapon/weapon_" + RefItemType.get_item_type ( CSingletonMonobehaviour<CTableManager>.Instance.item_list [idx].type ).name;
				Debug.Log("path : " + path);
				GameObject sample = Resources.Load<GameObject> ( path );
				Debug.Log(sample);
				CWeapon weapon = ( Instantiate<GameObject> ( sample ) ).GetComponent<CWeapon> ( );
				weapon.transform.parent = root_weapon;
				weapon.transform.localPosition = Vector3.zero;
				weapon.transform.localEulerAngles = Vector3.zero;
				weapon.transform.localScale = Vector3.one;
			} else {
				isMounted = false;
			}
		} else if (type == EQUIP_GROUP.Ammo) {
			if (ammo_idx == 0) {
				ammo_idx = idx;
			} else {
				isMounted = false;
			}
		} else if (type == EQUIP_GROUP.Accessory) {
			if (accessory_idx == 0) {
				accessory_idx = idx;
			} else {
				isMounted = false;
			}
		}

		return isMounted;
	}

	public void unmount (EQUIP_GROUP type)
	{
		if (type == EQUIP_GROUP.Weapon) {
			weapon_idx = 0;
			CWeapon weapon = root_weapon.GetComponentInChildren<CWeapon> ( );
			if (weapon != null) Destroy ( weapon.gameObject );
		} else if ( type == EQUIP_GROUP.Ammo ) {
			ammo_idx = 0;
		} else if ( type == EQUIP_GROUP.Accessory ) {
			accessory_idx = 0;
		}
	}
}
