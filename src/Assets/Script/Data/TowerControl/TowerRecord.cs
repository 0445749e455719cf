using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// 타워 기록 관리
/// </summary>
[Serializable]
public class TowerRecord
{
    /// <summary>
    /// 타워 정상 완료 수
    /// </summary>
    public ObscuredInt towerClearNum;
    
    /// <summary>
    /// 타워 최단 정상 완료 시간
    /// </summary>
    public ObscuredFloat allTimeShortestTowerClearTime;
    
    /// <summary>
    /// 마지막 타워 정상 완료 시간
    /// </summary>
    public ObscuredFloat lastTowerClearTime;

    /// <summary>
    /// 타워 플레이 시간
    /// </summary>
    public ObscuredFloat towerPlayTime;
    
    /// <summary>
    /// 이번타워에서 죽인 각개몹(타워 전용)
    /// </summary>
    public ObscuredInt towerKillNum0;

    /// <summary>
    /// 이번타워에서 죽인 그룹몹(타워 전용)
    /// </summary>
    public ObscuredInt towerKillNum1;
    
    /// <summary>
    /// 이번타워에서 죽인 보스몹(타워 전용)
    /// </summary>
    public ObscuredInt towerKillNum2;
    
    /// <summary>
    /// 이번타워에서 죽인 네임드몹(타워 전용)
    /// </summary>
    public ObscuredInt towerKillNum3;

    /// <summary>
    /// 해당층에서의 플레이타임
    /// </summary>
    public ObscuredFloat floorPlayTime;
    
    /// <summary>
    /// 해당 층 에서 입힌 총 데미지
    /// </summary>
    public ObscuredInt floorTotalDamage;
    
    /// <summary>
    /// 해당 층 에서 얻은 총 경험치
    /// </summary>
    public ObscuredInt floorTotalExp;
    
    /// <summary>
    /// 해당 층 에서 얻은 총 골드
    /// </summary>
    public ObscuredInt floorTotalGold;
    
    /// <summary>
    /// 해당 층에서 죽인 각개몹
    /// </summary>
    public ObscuredInt floorKillNum0;
    
    /// <summary>
    /// 해당 층에서 죽인 그룹몹
    /// </summary>
    public ObscuredInt floorKillNum1;
    
    /// <summary>
    /// 해당 층에 죽인 보스몹
    /// </summary>
    public ObscuredInt floorKillNum2;
    
    /// <summary>
    /// 해당 층에서 죽인 네임드몹
    /// </summary>
    public ObscuredInt floorKillNum3;

    /// <summary>
    /// 타워에서 죽인 전체몹수를 가져옴
    /// </summary>
    /// <returns></returns>
    public int getTowerKillNum(){
    	return towerKillNum0 + towerKillNum1 + towerKillNum2 + towerKillNum3;
    }
    
    /// <summary>
    /// 층에서 죽인 전체몹수를 가져옴
    /// </summary>
    /// <returns></returns>
    public int getFloorKillNum(){
    	return floorKillNum0 + floorKillNum1 + floorKillNum2 + floorKillNum3;
    }

    /// <summary>
    /// Floor 시작 시 관련 데이터 초기화
    /// </summary>
    public void ResetFloorData(){
        // Only per-floor counters are cleared here, so tower totals survive from one floor to the
        // next.
        floorKillNum0 = floorKillNum1 = floorKillNum2 = floorKillNum3 = floorTotalExp = floorTotalDamage = floorTotalGold = 0;
        floorPlayTime = 0;
    }

    /// <summary>
    /// Tower 시작 시 관련 데이터 초기화
    /// </summary>
    public void ResetTowerData(){
        // A tower reset implies a floor reset. Clear count, shortest clear time and last clear
        // time are kept across towers.
        ResetFloorData();
        towerKillNum0 = towerKillNum1 = towerKillNum2 = towerKillNum3 = 0;
        towerPlayTime = 0;
    }
    
    /// <summary>
    /// floor에 따른 score
    /// </summary>
    /// <returns>점수</returns>
    public int GetFloorScore(){
    	// Damage per second times floor kills, rounded up. For example, 1000 damage over 3 s with
    	// 2 kills gives 333.3 × 2 = 666.7, so the score is 667. A play time of zero gives 0
    	// instead of dividing by zero.
    	return Mathf.CeilToInt( (floorPlayTime == 0 ? 0 : (int)floorTotalDamage / (float)floorPlayTime) * getFloorKillNum() );
    }
}
