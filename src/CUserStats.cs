using UnityEngine;

[System.Serializable]
public class CUserStats
{
    //========== [변수 선언부]
    public long count_kill_zombies;     // 지금까지 처치한 적 수
    public int count_kill_bosses;       // 처치한 보스 수
    public long count_tap;              // 터치 횟수
    public int count_pass_stage;        // 지금까지 넘어온 스테이지 수

    public int count_prestige;          // 환생 횟수
    public int count_supply_box;        // 지원 상자 획득 수량
    public int count_skill_pulse;       // 심장 박동 스킬 발동횟수

    /// <summary>
    /// Totals that can grow large are long. CMirotraUtility.increase_value has int and long
    /// overloads that stop at the type's maximum instead of wrapping.
    /// </summary>
    public long collect_gold;           // 전체 획득 고대금화
    public int collect_cash;            // 전체 획득 페블
    public long collect_relics;         // 전체 획득 유적석
    public int collect_artifacts;       // 전체 거래 유물수

    public long consume_gold;           // 고대금화 사용량
    public int consume_cash;            // 페블 사용량
    public long consume_relics;         // 유적석 사용량

    public long play_time_per_prestige;// 승급에서 승급 후 모험 시간
    public long play_time_all;          // 게임 모험 시간
    //==========    
}
