/*
 * Runs the in-stage sequence as a state machine that advances once per frame. ChangeState sets the
 * state and resets routineNo, and each Update case uses routineNo as a step counter: step 0 fires
 * a canvas animation trigger, and the next step waits until the canvas animator is back in Wait
 * before moving on. RuleManager calls the On methods to switch states. Goal and GameOver hand
 * control to StageManager once their animations finish. The static instance is set in Awake and
 * cleared in OnDestroy.
 */
using UnityEngine;

namespace GARTADOR
{
    public class GamePlayManager : MonoBehaviour
    {
        public enum State
        {
            Invalid,
            Ready,
            GamePlay,
            Laser,
            Miss,
            GameOver,
            Goal,
        }

        public static GamePlayManager instance;

        /// <summary>
        /// Invalid, the enum's default, makes Update do nothing until StageReStart moves the state
        /// to Ready.
        /// </summary>
        public State state;

        public Animator canvasAnimator;

        private int routineNo;

        private void Awake()
        {
            instance = this;
        }

        void OnDestroy()
        {
            instance = null;
        }

        public bool IsControlable
        {
            get
            {
                // Wait is the canvas animator's idle state on layer 0; any other state means an
                // animation is still playing, so steps and key input are held back.
                return canvasAnimator.GetCurrentAnimatorStateInfo(0).IsName("Wait");
            }
        }

        public void StageReStart()
        {
            ChangeState(State.Ready);
        }

        public void OnGoal()
        {
            ChangeState(State.Goal);
        }

        public void OnMiss()
        {
            ChangeState(State.Miss);
        }

        public void OnGameOver()
        {
            ChangeState(State.GameOver);
        }

        public void OnShootLaser()
        {
            ChangeState(State.Laser);
        }

        private void Update()
        {
            switch (state)
            {
                case State.Ready:
                    switch (routineNo)
                    {
                        case 0:
                            StartAnimation("Ready");
                            // Advancing right after the trigger keeps it from being set again on
                            // the following frames.
                            ++routineNo;
                            return;
                        case 1:
                            if (IsControlable)
                                ChangeState(State.GamePlay);
                            return;
                        default:
                            return;
                    }
                case State.GamePlay:
                    switch (routineNo)
                    {
                        case 0:
                            StartAnimation("Start");
                            ++routineNo;
                            return;
                        case 1:
                            if (!IsControlable)
                                return;
                            // Step 2 has no action, so GamePlay idles here until RuleManager
                            // switches the state, for example when a laser is shot.
                            ++routineNo;
                            return;
                        default:
                            return;
                    }
                case State.Laser:
                    if (!IsControlable)
                        return;
                    // In Laser, the keys settle the shot directly: Z counts as a goal and X as a
                    // miss, both routed through RuleManager so lives and flags update.
                    if (Input.GetKeyDown(KeyCode.Z))
                        RuleManager.instance.Goal();
                    else if (Input.GetKeyDown(KeyCode.X))
                        RuleManager.instance.Miss();

                    return;
                case State.Miss:
                    switch (routineNo)
                    {
                        case 0:
                            StartAnimation("Miss");
                            ++routineNo;
                            break;
                        case 1:
                            // After a miss with lives left, play returns to GamePlay, which plays
                            // the Start animation again.
                            if (IsControlable)
                                ChangeState(State.GamePlay);
                            break;
                    }
                    return;
                case State.GameOver:
                    switch (routineNo)
                    {
                        case 0:
                            // Game over plays the same Miss animation first, then GameOver once
                            // the canvas is idle again, and finally leaves for the result screen.
                            StartAnimation("Miss");
                            ++routineNo;
                            break;
                        case 1:
                            if (IsControlable)
                            {
                                StartAnimation("GameOver");
                                ++routineNo;
                                break;
                            }
                            break;
                        case 2:
                            if (IsControlable)
                            {
                                StageManager.instance.GoToResult();
                                // Step 3 matches no case, so nothing repeats while the result
                                // scene loads.
                                ++routineNo;
                                break;
                            }
                            break;
                    }
                    return;
                case State.Goal:
                    switch (routineNo)
                    {
                        case 0:
                            StartAnimation("Goal");
                            ++routineNo;
                            return;
                        case 1:
                            if (!IsControlable)
                                return;
                            // With StageMax 3, a goal on stage 0 or 1 loads the next stage, while
                            // a goal on stage 2 goes to the result screen.
                            if (StageManager.instance.IsChangableNextStage())
                            {
                                StageManager.instance.ChangeNextStage();
                                // Step 2 parks Goal; the next stage's StageReset is what moves the
                                // state back to Ready.
                                ++routineNo;
                                return;
                            }

                            StageManager.instance.GoToResult();
                            ++routineNo;
                            return;
                        default:
                            return;
                    }
                default:
                    return;
            }
        }

        private void ChangeState(State next)
        {
            Debug.Log("ChangeState:" + next.ToString());
            // Resetting routineNo is what makes the new state begin at its first step on the next
            // Update.
            routineNo = 0;
            state = next;
            switch (next)
            {
                case State.Ready:
                    break;
                case State.GamePlay:
                    break;
                case State.Laser:
                    break;
                case State.Miss:
                    break;
                case State.Goal:
                    break;
            }
        }

        private void StartAnimation(string name)
        {
            Debug.Log("StartAnim:" + name);
            canvasAnimator.SetTrigger(name);
        }
    }
}
