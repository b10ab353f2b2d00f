/// <summary>
/// 유저 업그레이드 데이터
/// </summary>
[System.Serializable]
public class CUserUpgrade
{
    //========== [member 변수 선언부]
    public HeroInfo[] hero = new HeroInfo[32];
    /// <summary>
    /// Fixed sizes: 32 heroes and 32 artifacts, 8 skills and 8 permanent effects.
    /// </summary>
    public SkillInfo[] skill = new SkillInfo[8];
    public ArtifactInfo[] artifacts = new ArtifactInfo[32];
    public PermanentEffectInfo[] permanent_effect = new PermanentEffectInfo[8];
    //==========
    
    
};

/// <summary>
/// Each array starts with null elements; entries hold upgrade levels.
/// </summary>
[System.Serializable]
public class HeroInfo
{
    //========== [member 변수 선언부]
    public int level;
    /// <summary>
    /// An index into a multiplier table.
    /// </summary>
    public int multiplier_idx;
    //==========
};

[System.Serializable]
public class SkillInfo
{
    public int level;
};

[System.Serializable]
public class ArtifactInfo
{
    public int level;
};

[System.Serializable]
public class PermanentEffectInfo
{
    public int level;
};
