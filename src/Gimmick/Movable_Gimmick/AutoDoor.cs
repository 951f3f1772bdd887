using UnityEngine;

namespace GARTADOR
{
    public class AutoDoor : MonoBehaviour
    {
        [SerializeField]
        public Transform TargetPos;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void update()
        {

        }

        public void OpenDoor()
        {
            // Slides to TargetPos over 2 seconds; TargetPos must be assigned.
            iTween.MoveTo(gameObject, TargetPos.position, 2.0f);
        }
    }
}
