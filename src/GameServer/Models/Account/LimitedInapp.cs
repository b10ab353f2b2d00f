namespace GameServer.Models.Account {
    /// <summary>
    /// A limited in-app product the user has bought, with how many times.
    /// </summary>
    [System.Serializable]
    public class LimitedInapp {
        public int ref_inapp_id;
        public int purchase_count;

        public LimitedInapp() {
        }

        public LimitedInapp(int ref_inapp_id, int purchase_count) {
            this.ref_inapp_id = ref_inapp_id;
            this.purchase_count = purchase_count;
        }

        public void update(int purchase_count) {
            this.purchase_count = purchase_count;
        }
    }
}
