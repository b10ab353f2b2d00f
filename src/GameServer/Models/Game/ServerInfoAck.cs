namespace GameServer.Models.Game {
    [System.Serializable]
    public class ServerInfoAck {
        /// <summary>
        /// Address of the game server that every other request goes to.
        /// </summary>
        public string apiserver_addr;
    }
}
