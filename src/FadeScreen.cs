/*
 * Controls a fade overlay through the Animator on this object. FadeStart and FadeEnd set its
 * isFading bool, SkipFade fires Skip, and the two queries report whether layer 0 is in Loading or
 * Game.
 */
using UnityEngine;

namespace GARTADOR
{
    public class FadeScreen : MonoBehaviour
    {
        public void FadeStart()
        {
            // Clearing a pending Skip first keeps a skip left over from an earlier fade from
            // cutting this one short.
            GetComponent<Animator>().ResetTrigger("Skip");
            GetComponent<Animator>().SetBool("isFading", true);
        }

        public void FadeEnd()
        {
            GetComponent<Animator>().ResetTrigger("Skip");
            GetComponent<Animator>().SetBool("isFading", false);
        }

        public void SkipFade()
        {
            GetComponent<Animator>().SetTrigger("Skip");
        }

        public bool isLoadingScreen()
        {
            return GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Loading");
        }

        public bool isFadeOuted()
        {
            return GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Game");
        }
    }
}
