/*
 * Tracks the current stage index and moves between stages. StageNum starts at 0 and the
 * IsChangable checks keep it within 0 to StageMax-1. With a GameStateManager, a change reloads the
 * stage through LoadStage; without one, only the rules are reset. GoToResult reaches the result
 * screen only when a GameStateManager exists. Without a GameStateManager, Update serves as a debug
 * path: number keys toggle Stage00 to Stage09 additively and Space restarts the Ready sequence.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GARTADOR
{
    public class StageManager : MonoBehaviour
    {
        public static StageManager instance;

        public int StageMax;

        int StageNum = 0;

        [HideInInspector]
        bool[] stageFlags;

        void Awake()
        {
            instance = this;

            // One loaded or unloaded flag per stage, sized from the inspector's StageMax.
            stageFlags = new bool[StageMax];
        }

        void OnDestroy()
        {
            instance = null;
        }

        public bool IsChangableNextStage()
        {
            // With StageMax 3, StageNum 1 gives 2 < 3, so a next stage exists; at StageNum 2, 3 <
            // 3 fails.
            return (StageNum + 1) < StageMax;
        }

        public void ChangeNextStage()
        {
            if (IsChangableNextStage())
            {
                StageNum++;
                Debug.Log("ChangeNextStage");
                if (GameStateManager.instance != null)
                {
                    GameStateManager.instance.LoadStage(StageNum);
                }
                else
                {
                    RuleManager.instance.StageReset();
                }
            }
        }

        public bool IsChangablePrevStage()
        {
            return 0 < StageNum;
        }

        public void ChangePrevStage()
        {
            if (IsChangablePrevStage())
            {
                StageNum--;
                Debug.Log("ChangePrevStage");
                GameStateManager.instance.LoadStage(StageNum);
            }
            else
            {
                // At the first stage there is nothing earlier, so the current stage's rules are
                // reset instead.
                RuleManager.instance.StageReset();
            }
        }

        public void ResetStage()
        {
            if (GameStateManager.instance != null)
            {
                GameStateManager.instance.LoadStage(StageNum);
            }
        }


        //リザルト序に移動
        public void GoToResult()
        {
            if (GameStateManager.instance != null)
            {
                GameStateManager.instance.GameClear();
            }
        }

        //デバック用
        void Update()
        {
            // Debug keys work only when no GameStateManager is running.
            if (GameStateManager.instance)
            {
                return;
            }
        
            //ステージシーンのトグル
            if (Input.GetKeyDown(KeyCode.Alpha1))
                LoadToggleScene(0);
            if (Input.GetKeyDown(KeyCode.Alpha2))
                LoadToggleScene(1);
            if (Input.GetKeyDown(KeyCode.Alpha3))
                LoadToggleScene(2);
            if (Input.GetKeyDown(KeyCode.Alpha4))
                LoadToggleScene(3);
            if (Input.GetKeyDown(KeyCode.Alpha5))
                LoadToggleScene(4);
            if (Input.GetKeyDown(KeyCode.Alpha6))
                LoadToggleScene(5);
            if (Input.GetKeyDown(KeyCode.Alpha7))
                LoadToggleScene(6);
            if (Input.GetKeyDown(KeyCode.Alpha8))
                LoadToggleScene(7);
            if (Input.GetKeyDown(KeyCode.Alpha9))
                LoadToggleScene(8);
            // Alpha0 comes after 9 on the keyboard row, so it toggles index 9, the tenth stage.
            if (Input.GetKeyDown(KeyCode.Alpha0))
                LoadToggleScene(9);
            if(Input.GetKeyDown(KeyCode.Space))
            {
                if(GamePlayManager.instance != null)
                {
                    GamePlayManager.instance.StageReStart();
                }
            }

        }

        //デバック用
        void LoadToggleScene(int index)
        {
            // Index 0 gives "Stage00" and 9 gives "Stage09", matching LoadStage's naming.
            string sceneName = string.Format("Stage{0:00}", index);

            Debug.Log(sceneName + stageFlags[index]);
            if (stageFlags[index])
            {
                SceneManager.UnloadSceneAsync(sceneName);
            }
            else
            {
                SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            }
            // The flag flips as soon as the async request is issued, not when it completes.
            stageFlags[index] = !stageFlags[index];
        }
    }
}
