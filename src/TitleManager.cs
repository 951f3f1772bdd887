/*
 * Runs the title screen in two steps. In Title, any input shows the information prefab as a child
 * and moves to Info, or starts the game at once when no prefab is set. In Info, the next input
 * starts the game. The state begins as Title, the enum's first value.
 */
using UnityEngine;

namespace GARTADOR
{
    public class TitleManager : MonoBehaviour
    {
        public enum State
        {
            Title,
            Info,
        }

        public GameObject InfomationPrefab;

        private State state;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            switch (state)
            {
                case State.Title:
                    if (Utility.IsAnyInput())
                    {
                        if (InfomationPrefab != null)
                        {
                            Instantiate(InfomationPrefab, transform);
                            state = State.Info;
                        }
                        else
                        {
                            GameStateManager.instance.StartGame();
                        }
                    }
                    break;
                case State.Info:
                    // This branch checks that GameStateManager exists before using it.
                    if (GameStateManager.instance && Utility.IsAnyInput())
                    {
                        GameStateManager.instance.StartGame();
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
