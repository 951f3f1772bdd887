/*
 * Shakes the assigned camera with iTween by up to 0.3 units on x and y for 2.5 seconds.
 */
using UnityEngine;

namespace GARTADOR
{
    public class CameraShake : MonoBehaviour
    {
        [SerializeField]
        new Camera camera;

        public void Shake()
        {
            iTween.ShakePosition(camera.gameObject, iTween.Hash("x", 0.3f, "y", 0.3f, "time", 2.5f));
        }
    }
}
