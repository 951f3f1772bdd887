/*
 * Top-level flow between the Title, GamePlay and Result screens, each entered by loading scenes
 * through the SceneLoader on this object. Start sets a 1024x768 window and opens Title. StartGame,
 * GameClear and ReturnTitle switch states, and LoadStage swaps only the numbered stage scene
 * during play. The callbacks handed to the loader run once the new scenes are in, which is where
 * stage rules get reset and title music restarts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARTADOR
{
    [RequireComponent(typeof(SceneLoader))]
    public class GameStateManager : MonoBehaviour
    {
        public static GameStateManager instance;

        public State state;

        SceneLoader loader;

        public enum State
        {
            Invalid,
            Title,
            GamePlay,
            Result,
        }

        void Awake()
        {
            loader = GetComponent<SceneLoader>();
            instance = this;
        }

        void OnDestroy()
        {
            instance = null;
        }

        public void Start()
        {
            Screen.SetResolution(1024, 768, false);
            ChangeState(State.Title);
        }

        public void StartGame()
        {
            ChangeState(State.GamePlay);
        }

        public void GameClear()
        {
            ChangeState(State.Result);
        }

        public void ReturnTitle()
        {
            ChangeState(State.Title);
        }

        public void LoadStage(int Target)
        {
            // {0:00} pads to two digits, so 3 gives "Stage03"; Regex.IsMatch is unanchored, so
            // "Stage[0-9]+" removes the old numbered stage but keeps StageBase.
            string stageName = string.Format("Stage{0:00}", Target);
            loader.LoadScenes(new List<string>() { stageName }, new List<string>() { "Stage[0-9]+" }, () => {
                if (RuleManager.instance != null)
                {
                    RuleManager.instance.StageReset();
                }
            });
        }

        private void ChangeState(State next)
        {
            // prev is kept so Title can tell the very first load, from the default Invalid state,
            // apart from later returns.
            State prev = state;
            state = next;

            switch (next)
            {
                case State.Invalid:
                    break;
                case State.Title:
                    {
                        // ".+" matches every scene name, and the loader itself skips Root; on the
                        // first load the fade can be skipped only by key.
                        loader.LoadScenes(new List<string>() { "Title" }, new List<string>() { ".+" }, () => {
                            SoundManager.instance.StopAllBGM();
                            SoundManager.instance.CallBGM("bgm_maoudamashii_cyber45", Vector3.zero);
                        }, prev == State.Invalid);
                    }
                    break;
                case State.GamePlay:
                    {
                        // StageBase and Stage00 load in this order, so play always begins at stage
                        // 0.
                        loader.LoadScenes(new List<string>() { "StageBase", "Stage00" }, new List<string>() { ".+" }, () => {
                            if (RuleManager.instance != null)
                            {
                                RuleManager.instance.StageReset();
                            }
                        });
                    }
                    break;
                case State.Result:
                    {
                        // "Stage.+" covers StageBase as well as the numbered stages.
                        loader.LoadScenes(new List<string>() { "Result" }, new List<string>() { "Stage.+", "Title" }, () => {});
                    }
                    break;
                default:
                    break;

            }
        }


        //入力判定用のメソッド
        public bool isPlayable()
        {
            // Input is accepted only while no scene load is in progress.
            return !loader.isLoading;
        }
    }
}
