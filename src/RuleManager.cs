/*
 * Holds the per-stage rules: remaining lives in Zanki, whether a laser may be fired, and the
 * outcomes a stage can end with, each forwarded to GamePlayManager's state machine. StageReset
 * refills Zanki from DefaultZanki and restarts the Ready sequence, while Goal and Miss clear
 * IsShootable before reporting.
 */
using UnityEngine;

namespace GARTADOR
{
    public class RuleManager : MonoBehaviour
    {
        public static RuleManager instance;

        public bool IsShootable = false;
        public int DefaultZanki = 3;

        public int Zanki { get; private set; }

        private void Awake()
        {
            instance = this;
        }

        void OnDestroy()
        {
            instance = null;
        }

        public bool IsShootableLaser()
        {
            Debug.Log("a:" + IsShootable.ToString() + " b:" + (GamePlayManager.instance.state == GamePlayManager.State.GamePlay).ToString() + " c:" + GamePlayManager.instance.IsControlable.ToString());
            // A shot is allowed only when IsShootable is set, play is in GamePlay and the canvas
            // animator is idle.
            return IsShootable && (GamePlayManager.instance.state == GamePlayManager.State.GamePlay) && GamePlayManager.instance.IsControlable;
        }

        public void StageReset()
        {
            Debug.Log("StageReset");
            Zanki = DefaultZanki;
            GamePlayManager.instance.StageReStart();
            IsShootable = false;
        }

        public void ShootLaser()
        {
            Debug.Log("StartLaser");
            GamePlayManager.instance.OnShootLaser();
        }

        public void Goal()
        {
            IsShootable = false;
            Debug.Log("Goal");
            GamePlayManager.instance.OnGoal();
        }

        public void Miss()
        {
            IsShootable = false;
            Zanki--;
            Debug.Log("Miss:" + Zanki);
            // Zanki may reach 0 and play continues; game over needs a negative value, so with
            // DefaultZanki 3 the misses leave 2, 1, 0 and the fourth makes -1.
            if (Zanki < 0)
            {
                GamePlayManager.instance.OnGameOver();
            }
            else
            {
                GamePlayManager.instance.OnMiss();
            }
        }

        public void ExtendZanki()
        {
            Debug.Log("Extend Zanki");
            Zanki++;
        }

        public void Start()
        {
            // Without a GameStateManager no load callback runs StageReset, so the stage sets
            // itself up here.
            if (GameStateManager.instance == null)
                StageReset();
        }
    }
}
