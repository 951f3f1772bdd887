using UnityEngine;

namespace GARTADOR
{
    public class ResultManager : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // Any input returns to the title; the null check lets the result scene run on its own.
            if (GameStateManager.instance && Utility.IsAnyInput())
            {
                GameStateManager.instance.ReturnTitle();
            }
        }
    }
}
