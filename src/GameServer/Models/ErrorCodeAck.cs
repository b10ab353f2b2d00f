namespace GameServer.Models {
    /// <summary>
    /// The body of a failed request: the code and the server's message.
    /// </summary>
    [System.Serializable]
    public class ErrorCodeAck {
        public ErrorCode error_code;
        public string error;

        public ErrorCodeAck() {
        }

        public ErrorCodeAck(ErrorCode error_code) {
            this.error_code = error_code;
            this.error = string.Empty;
        }

        public ErrorCodeAck(ErrorCode error_code, string error) {
            this.error_code = error_code;
            this.error = error;
        }
    }
}
