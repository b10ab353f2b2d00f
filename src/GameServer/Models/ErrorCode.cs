namespace GameServer.Models {
    /// <summary>
    /// Error codes of the game server's answers. NetworkError and SystemError are also made by the
    /// client when an answer cannot be read.
    /// </summary>
    public enum ErrorCode {
        Success = 0,
        SystemError,
        NetworkError,
        TokenExpired,
        NotFoundAccount,
        ChangeAccount,
        Ban,
        NotEnoughCash,
        NotenoughSkillPoint,
        NotEnoughSkillLevel,
        AlreadyOpenedSkill,
        NoMoreCraftsman,
    }
}
