/*
 * Keeps the current score and a five-entry high-score table stored in PlayerPrefs under rank0 to
 * rank4, read in Awake and written back in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARTADOR
{
    public class ScoreManager : MonoBehaviour
    {
        public int CurrentScore;//現在のスコア

        static int RankMax = 5;
        public List<int> Ranking = new List<int>(RankMax);//順位

        //ゲーム開始し次第呼び出し
        void Awake()
        {
            //順位の取得
            for (int i = 0; i < RankMax; i++)
            {
                // Missing keys read as 0, so a fresh table is five zeros.
                Ranking.Add(PlayerPrefs.GetInt("rank" + i));
            }
        }

        //ランキングのセーブ
        void OnDestroy()
        {
            //順位の書き込み
            for (int i = 0; i < RankMax; i++)
            {
                PlayerPrefs.SetInt("rank" + i, Ranking[i]);
            }
            PlayerPrefs.Save();
        }

        //プレイ開始時の初期化処理
        public void ResetScore()
        {
            CurrentScore = 0;
        }

        //ゲーム終了時の処理
        public int pushScore()
        {
            // New scores go before the first lower entry, so ties rank below existing equal
            // scores. With [90,70,50,30,10] and 60, rank is 2; the insert gives six entries and
            // removing index 5 drops 10. Returns -1 with no change when no entry is lower.
            int rank = Ranking.FindIndex(score => score < CurrentScore);
            if (rank < 0)
            {
                return -1;
            }
            Ranking.Insert(rank, CurrentScore);
            Ranking.RemoveAt(RankMax);
            return rank;
        }
    }
}
