using System.Collections.Generic;

namespace GameServer.Models.userdata {
    [System.Serializable]
    public class HeroSkinInventory {
        public List<HeroSkin> list;
        /// <summary>
        /// Skins bought so far; each purchase adds 10 percent to gold gains.
        /// </summary>
        public int purchase_count;

        public HeroSkinInventory() {
            list = new List<HeroSkin>();
        }

        /// <summary>
        /// A skin already owned is replaced by the new copy. A skin that arrives worn (a bought
        /// skin is put on at once) takes the place of the skin its hero wore.
        /// </summary>
        public void add(HeroSkin skin) {
            int index = list.FindIndex(x => x.ref_skin_idx == skin.ref_skin_idx);
            if (index >= 0) {
                list[index] = skin;
            } else {
                list.Add(skin);
            }

            if (skin.equip_state == (byte)HeroSkin.EQUIP_STATE.EQUIP)
                equip(skin);
        }

        public void add_purchase_count(int count) {
            purchase_count += count;
        }

        /// <summary>
        /// The skin becomes the one its hero wears; the hero's other skins come off.
        /// </summary>
        public void equip(HeroSkin skin) {
            foreach (HeroSkin owned in list) {
                if (owned.ref_hero_idx != skin.ref_hero_idx) continue;
                owned.equip_state = owned.ref_skin_idx == skin.ref_skin_idx ? (byte)HeroSkin.EQUIP_STATE.EQUIP : (byte)HeroSkin.EQUIP_STATE.UNEQUIP;
            }
        }

        /// <summary>
        /// The skin the hero wears in the current user's inventory, or 0 when the hero wears none.
        /// </summary>
        public static int get_hero_skin_idx(int ref_hero_idx) {
            HeroSkin skin = CSingletonMonobehaviour<CDataManager>.Instance.user.hero_skin_inventory.list.Find(
                x => x.ref_hero_idx == ref_hero_idx && x.equip_state == (byte)HeroSkin.EQUIP_STATE.EQUIP);
            if (skin == null) return 0;
            return skin.ref_skin_idx;
        }
    }
}
