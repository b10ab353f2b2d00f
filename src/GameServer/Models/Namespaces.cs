// Server-side namespaces that the client's using lines name but whose types the client never
// uses; declaring them lets those using lines stand.
namespace GameServer.Type { }
namespace GameServer.Utility { }
namespace GameServer.UserClasses { }
namespace GameServer.Models.Account.Args { }
namespace GameServer.Models.Action { }
namespace GameServer.Models.Configuration { }
namespace GameServer.Models.gamedata { }
namespace GameServer.Models.Inventory { }
namespace GameServer.Models.Monster { }
namespace GameServer.Models.Rank { }
namespace GameServer.Models.User { }
namespace GameServer.Models.UserClasses { }
