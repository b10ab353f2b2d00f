//========== [UI]
/// <summary>
/// Every panel CUIManager registers, plus NONE for "no panel" (the default of latest_opened_ui).
/// </summary>
public enum UI_STATE
{
    NONE = 0,

    TOUCH,
    MAIN,
    MAIN_DAY,
    MAIN_LIST,
    MAIN_BUTTON,
    MENU_BUTTON,
    MAIN_SURVIVAL,
    SURVIVAL_MENU_BUTTON,
    NET_LOADING,
    TUTORIAL_POINTER,

    POPUP_SKILLTREE,
    POPUP_EQUIP,
    POPUP_EQUIP_INFO,
    POPUP_OPTION,
    POPUP_LANGUAGE,
    POPUP_MESSAGEBOX_ONEBUTTON,
    POPUP_MESSAGEBOX_TWOBUTTON,
    POPUP_MESSAGEBOX_TWOBUTTON_BUY,
    POPUP_MESSAGEBOX_TWOBUTTON_INFO,
    POPUP_MESSAGEBOX_THREEBUTTON,
    POPUP_FACEBOOK,
    POPUP_REWARD,
    POPUP_ACHIEVEMENT,
    POPUP_DRONE_BOX,
    POPUP_RANK,
    POPUP_EXPEDITION,
    POPUP_EXPEDITION_START,
    POPUP_EXPEDITION_RANK,
    POPUP_EXPEDITION_PRIZE,
    POPUP_DAILYGIFT,
    POPUP_CHARACTER,
    POPUP_SURVIVAL,
    POPUP_FLAG,
    POPUP_RATE,
    POPUP_DRESS_SHOP,
    POPUP_MONEY,
    POPUP_TIMEMACHINE,
    POPUP_EXIT,
    POPUP_GIFT,
}

/// <summary>
/// The tab CMainList shows; None is the list with no tab chosen.
/// </summary>
public enum ListType
{
    None = 0,
    Hero,
    Team,
    Item,
    Lab,
    Shop,
}
//==========



//========== [Stage, monster]
/// <summary>
/// A regular wave goes by three names: CGameManager sets WAVE, CSpawnManager spawns for MONSTER and
/// CMain draws the wave panel for GENERAL. They are one value, so all three see the same wave.
/// </summary>
public enum StageType
{
    GENERAL = 0,
    WAVE = GENERAL,
    MONSTER = GENERAL,
    BOSS = 1,
}

/// <summary>
/// Values are the monster table's idx, as CZombie.set_data casts data.idx: 101 to 103 for the three
/// sizes, 200 + boss_type for bosses and 300 + boss_type for big bosses (CSpawnManager.get_boss_idx).
/// </summary>
public enum MONSTER_TYPE
{
    Small = 101,
    Medium = 102,
    Large = 103,

    Boss_Small = 201,
    Boss_Medium = 202,
    Boss_Large = 203,

    Big_Boss_Small = 301,
    Big_Boss_Medium = 302,
    Big_Boss_Large = 303,
}

/// <summary>
/// Wave groups of the monster_wave table: 1 is the basic group and 2 the additional one.
/// CSpawnManager names them Group_A and Group_B, RefMonsterWave names them Basic and Add.
/// </summary>
public enum WAVE_GROUP
{
    Basic = 1,
    Add = 2,
    Group_A = Basic,
    Group_B = Add,
}
//==========



//========== [Skill]
/// <summary>
/// The skill_type column of the skill table. Active_C skills are always on and get no skill button.
/// </summary>
public enum SKILL_TYPE
{
    Active_Use = 1,
    Active_Retain = 2,
    Active_C = 3,
    Passive_A_Type = 4,
    Passive_B_Type = 5,
    Passive_C_Type = 6,
}

/// <summary>
/// Values are the skill table's idx, so CSkillManager can cast a reference skill index directly.
/// </summary>
public enum ACTIVE_SKILL
{
    CarpetBombing = 10101,
    BunshinMagic = 10102,
    MissileBombing = 10103,

    IncreasedReloadSpeed = 10201,
    IncreasedNPCAttackSpeed = 10202,
    StrengthBarrier = 10203,
    IncreasedCriticalChance = 10204,
    IncreasedGoldChance = 10205,
    IncreasedDamage = 10206,
}
//==========



//========== [Hero, item]
/// <summary>
/// The type column of the animation table. Values start at 1; CCharacterAnimation keeps clip n in
/// slot n - 1. None is the fallback for an unknown cell.
/// </summary>
public enum ANIMATION_TYPE : byte
{
    None = 0,
    Shoot = 1,
    SHOT = 2,
    Reload = 3,
    Reload_Ready = 4,
    Reload_Turn = 5,
    Skill = 6,
}

/// <summary>
/// The equip_group column of the item table.
/// </summary>
public enum EQUIP_GROUP : byte
{
    Weapon = 1,
    Ammo = 2,
    Accessory = 3,
}

/// <summary>
/// Weapon item types (the item table's type column) that CCharacter steps forward with.
/// </summary>
public enum ITEM_TYPE
{
    HeavyMachineGun = 104,
    SniperRifle = 105,
    AntiTankRifle = 106,
    GrenadeMachineGun = 109,
}

/// <summary>
/// None is a hero with no timer of its own: the player's taps fire it through CPlayerController.
/// CHeroManager calls that Manual, so Manual is the same value.
/// </summary>
public enum CharacterInputType
{
    None = 0,
    Manual = None,
    Automatic = 1,
}

/// <summary>
/// Hero indices of the hero table, NELSON to BLEACHER in order.
/// </summary>
public static class Ref
{
    public enum CHARAC
    {
        NELSON = 1,
        MIRANA,
        LOTTE,
        SUSAN,
        MIMI,
        NASMIRA,
        ANNE,
        BLAIR,
        BLEACHER,
    }
}
//==========



//========== [Option, notification, event]
public enum ALARM_STATE : byte
{
    Off = 0,
    On = 1,
}

/// <summary>
/// Values are volume in percent; GameOption multiplies them by 0.01 and treats 0 as muted.
/// </summary>
public enum SOUND_VOLUME : byte
{
    Off = 0,
    Low = 25,
    Middle = 50,
    High = 100,
}

/// <summary>
/// Each value is also the id its local notification is scheduled and cancelled with.
/// </summary>
public enum NotificationType
{
    MP_MAX = 1,
    REPAIR_COMPLETED,
    REPAIR_CAN_ADS,
    EXPEDTION_START,
    EXPEDTION_JOIN_TIME,
    EXPEDTION_OVER_TIME,
    REWARD_DAILY_TIME_EVENT_1,
    REWARD_DAILY_TIME_EVENT_2,
}

/// <summary>
/// The daily time windows the server rewards, sent as their int value.
/// </summary>
public enum DailyTimeEventType
{
    Daily_1200_1400 = 1,
    Daily_2000_2200 = 2,
}

public static class CONSTANTS
{
    /// <summary>
    /// "Nothing chosen" for an index or id field.
    /// </summary>
    public const int NONE = 0;
}
//==========



//========== [namespaces]
// CHeroManager imports Definitions and CSpawnManager imports GameDefine and TableDefine; the types
// those files use are all global, so the namespaces hold nothing.
namespace Definitions { }
namespace GameDefine { }
namespace TableDefine { }
//==========
