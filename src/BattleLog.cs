/*
 * Tracks one battle's statistics and folds them into lifetime totals stored under ES3 keys. Init
 * zeroes every field and allocates a 100-slot counter array, so it must run before a battle's
 * counts are gathered and before SaveLog indexes that array. SaveLog reads each stored total, adds
 * the current value to it (or keeps the larger for the two maximum fields), and writes it back.
 * LoadLog instead overwrites the fields with those stored totals, so afterwards the object holds
 * lifetime figures rather than one battle's.
 */
using System;

/// <summary>
/// 戦闘ログ
/// </summary>
[Serializable]
public class BattleLog{
    //##################################################
    //バトルナンバー
    public long battleNum;
    //バトルの勝敗
    public long winNum;
    public long loseNum;

    //いくつ階層を進んだか（一度やられたら0）
    public long clearFloorNum;
    //いくつブロックを壊したか
    public long allDestroyNum;
    //いくつジャンプしたか
    public long jumpNum;
    //いくら手に入れたか
    public long getMoney;
    //与えたダメージ
    public long couseDamage;
    //受けたダメージ
    public long getDamage;

    //与える最大ダメージ
    public long maxDamage;
    //最大コンボ
    public long maxCombo;
    //移動距離
    public float moveDistance;
    //壊した種類
    public long[] destoroyNum;


    /// <summary>
    /// ログの初期化
    /// </summary>
    public void Init() {
        battleNum = 0;
        winNum = 0;
        loseNum = 0;

        clearFloorNum = 0;

        allDestroyNum = 0;
        jumpNum = 0;
        getMoney = 0;
        couseDamage = 0;
        getDamage = 0;

        maxDamage = 0;
        maxCombo = 0;
        moveDistance = 0;
        // One slot per kind of destroyed block; SaveLog and LoadLog also default to a 100-long
        // array when nothing is stored.
        destoroyNum = new long[100];
        for(int i = 0; i < destoroyNum.Length; i++) {
            destoroyNum[i] = 0;
        }
    }

    /// <summary>
    /// ログを保存
    /// </summary>
    public void SaveLog() {
        //##################################################
        //ログの反映 - 加算式 - Save
        long Log_battleNum = ES3.Load<long>("logBattleNum", 0);
        // The battleNum field is not used here; each call adds exactly one battle to the stored
        // count.
        ES3.Save<long>("logBattleNum", Log_battleNum + 1);

        long Log_winNum = ES3.Load<long>("logWinNum", 0);
        ES3.Save<long>("logWinNum", Log_winNum + winNum);

        long Log_loseNum = ES3.Load<long>("logLoseNum", 0);
        ES3.Save<long>("logLoseNum", Log_loseNum + loseNum);

        long Log_clearFloorNum = ES3.Load<long>("logClearFloorNum", 0);
        ES3.Save<long>("logClearFloorNum", Log_clearFloorNum + clearFloorNum);

        long Log_destroyNumAll = ES3.Load<long>("logDestroyNumAll", 0);
        ES3.Save<long>("logDestroyNumAll", Log_destroyNumAll + allDestroyNum);

        long Log_jumpNum = ES3.Load<long>("logJumpNum", 0);
        ES3.Save<long>("logJumpNum", Log_jumpNum + jumpNum);

        long Log_getMoney = ES3.Load<long>("logGetMoney", 0);
        ES3.Save<long>("logGetMoney", Log_getMoney + getMoney);

        long Log_couseDamage = ES3.Load<long>("logCouseDamage", 0);
        ES3.Save<long>("logCouseDamage", Log_couseDamage + couseDamage);

        long Log_getDamage = ES3.Load<long>("logGetDamage", 0);
        ES3.Save<long>("logGetDamage", Log_getDamage + getDamage);

        // The best-value keys keep the larger figure: a stored 120 with a maxDamage of 90 leaves
        // 120, while a maxDamage of 150 replaces it.
        if(ES3.Load<long>("logMaxDamage", 0) < maxDamage) {
            ES3.Save<long>("logMaxDamage", maxDamage);
        }

        if(ES3.Load<long>("logMaxCombo", 0) < maxCombo) {
            ES3.Save<long>("logMaxCombo", maxCombo);
        }

        //movedistance
        float Log_moveDistance = ES3.Load<float>("logMoveDistance", 0);
        ES3.Save<float>("logMoveDistance", Log_moveDistance + moveDistance);

        //destroyNum
        long[] Log_destroyNum = ES3.Load<long[]>("logDestroyNum", new long[100]);
        // Adds the stored counts into the in-memory array element by element, so [2,0,…] plus
        // stored [5,1,…] saves [7,1,…]; afterwards destoroyNum holds totals, not this battle's
        // counts. The stored array must be at least as long as destoroyNum.
        for(int i = 0; i < destoroyNum.Length; i++) {
            destoroyNum[i] += Log_destroyNum[i];
        }
        ES3.Save<long[]>("logDestroyNum", destoroyNum);
    }

    /// <summary>
    /// ログを読み込む
    /// </summary>
    public void LoadLog() {

        // Here battleNum becomes the number of SaveLog calls recorded so far.
        battleNum = ES3.Load<long>("logBattleNum", 0);

        winNum = ES3.Load<long>("logWinNum", 0);
        loseNum = ES3.Load<long>("logLoseNum", 0);

        clearFloorNum = ES3.Load<long>("logClearFloorNum", 0);

        allDestroyNum = ES3.Load<long>("logDestroyNumAll", 0);
        jumpNum = ES3.Load<long>("logJumpNum", 0);
        getMoney = ES3.Load<long>("logGetMoney", 0);
        couseDamage = ES3.Load<long>("logCouseDamage", 0);
        getDamage = ES3.Load<long>("logGetDamage", 0);

        maxDamage = ES3.Load<long>("logMaxDamage", 0);
        maxCombo = ES3.Load<long>("logMaxCombo", 0);
        moveDistance = ES3.Load<float>("logMoveDistance", 0);

        // With no saved key, this returns a zeroed 100-slot array, the same size Init allocates.
        destoroyNum = ES3.Load<long[]>("logDestroyNum", new long[100]);
    }
}
