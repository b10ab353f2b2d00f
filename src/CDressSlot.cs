/*
 * Draws one hero skin tile in the dress shop. initialize binds the skin row, shows the tile and
 * sets its icon; refresh reads the user's skin inventory for the owned and equipped markers and
 * compares the popup's selected_skin_idx for the highlight. A tap stores this skin as the popup's
 * selection and has the popup redraw its view.
 */
using UnityEngine;
using GameServer.Models.userdata;

public class CDressSlot : MonoBehaviour
{
	private UISprite icon = null;
	private UISprite selected = null;
	private UISprite equip = null;
	private UISprite not = null;

	public RefHeroSkin ref_data;

	private void Awake()
	{

		icon = transform.Find("img").GetComponent<UISprite>();
		selected = transform.Find("select").GetComponent<UISprite>();
		equip = transform.Find("equip").GetComponent<UISprite>();
		not = transform.Find("not").GetComponent<UISprite>();

		CUIManager.add_button_event(gameObject, gameObject, "on_tap");
	}

	public void initialize(RefHeroSkin data) 
	{
		gameObject.SetActive(true);
		ref_data = data;
		icon.spriteName = ref_data.icon_name;
	}

	public void refresh()
	{
		// Ownership means some inventory entry has this skin's idx as ref_skin_idx.
		bool is_owned = CSingletonMonobehaviour<CDataManager>.Instance.user.hero_skin_inventory.list.Exists(x => x.ref_skin_idx == ref_data.idx);

		// option
		if (is_owned)
		{
			// equip
			bool is_equipped = CSingletonMonobehaviour<CDataManager>.Instance.user.hero_skin_inventory.list.Find(x => x.ref_skin_idx == ref_data.idx).equip_state == 1 ? true : false;
			equip.gameObject.SetActive(is_equipped);

			// not
			not.gameObject.SetActive(false);
		}
		else
		{
			//equip
			equip.gameObject.SetActive(false);

			// not
			not.gameObject.SetActive(true);
		}

		//selected
		bool is_selected = CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupDressShop>().selected_skin_idx == ref_data.idx ? true : false;
		selected.gameObject.SetActive(is_selected);
	}

	void on_tap()
	{
		// The popup holds the selection, so every tile's highlight follows from it when the view
		// is redrawn.
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupDressShop>().selected_skin_idx = ref_data.idx;
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupDressShop>().refresh_dress_view();
	}
}
