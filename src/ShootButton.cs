/*
 * On pointer down, sets RuleManager's IsShootable flag when a RuleManager exists and
 * IsShootableLaser currently reports false.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GARTADOR
{
    public class ShootButton : MonoBehaviour, IPointerDownHandler
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if(RuleManager.instance != null && !RuleManager.instance.IsShootableLaser())
            {
                Debug.Log("Shoot Laser!");
                RuleManager.instance.IsShootable = true;
            }
        }
    }
}
