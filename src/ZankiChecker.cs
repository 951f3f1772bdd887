/*
 * Shows remaining lives by appending Zanki, clamped to at least 0, to the label's text as it was
 * at Start, so the -1 reached at game over shows as 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARTADOR
{
    public class ZankiChecker : MonoBehaviour
    {
        public Text text;
        string initialString;
        // Use this for initialization
        void Start()
        {
            if(text != null)
            {
                initialString = text.text;
            }
        }

        // Update is called once per frame
        void Update()
        {
            if(RuleManager.instance != null && text != null)
            {
                text.text = initialString + Mathf.Max(0, RuleManager.instance.Zanki).ToString();
            }
        }
    }
}
