/*
 * Lets the player pick up, drag, drop and rotate gimmicks with the mouse. With nothing held, a
 * left click on a collider in layer 17 makes it the held gimmick. While held, it follows the mouse
 * ray's hit on layer 19; a left click drops it, a right click turns it 30 degrees, and the middle
 * button asks it to reset its position and lets go. Rotation and reset methods act on the last
 * selected gimmick.
 */
using UnityEngine;

namespace GARTADOR
{
    [RequireComponent(typeof(GimmickParent))]
    public class GimmickManager : MonoBehaviour
    {
        public new Camera camera;

        [HideInInspector]
        public GameObject LastSelectedGimmick;

        GameObject HeldGimmick;

        Vector3 GimmickOffset;

        /// <summary>
        /// Bit masks for Physics.Raycast: 1 &lt;&lt; 19 selects only layer 19 as ground, and 1
        /// &lt;&lt; 17 only layer 17 for gimmicks.
        /// </summary>
        const int LayerMaskToLand = 1 << 19;
        const int LayerMaskToGimmick = 1 << 17;

        public void ResetAllGimmick()
        {
            GetComponent<GimmickParent>().OnReset();
        }

        public void ResetGimmick()
        {
            if (LastSelectedGimmick != null)
            {
                LastSelectedGimmick.SendMessage("ResetGimmickPosition", SendMessageOptions.DontRequireReceiver);
            }
        }

        public void RotateRight()
        {
            if (LastSelectedGimmick == null)
                return;
            // Each call adds 2 degrees around the y axis; RotateLeft mirrors it with -2.
            LastSelectedGimmick.transform.Rotate(0f, 2f, 0f);
        }

        public void RotateLeft()
        {
            if (LastSelectedGimmick == null)
                return;
            LastSelectedGimmick.transform.Rotate(0f, -2f, 0f);
        }

        void Update()
        {
            RaycastHit hit;
            if (HeldGimmick != null)
            {
                // If the ray misses the ground the gimmick stays put; the normal times 0.5 lifts
                // it half a unit off the surface.
                if (IsHitMouseRay(LayerMaskToLand, out hit))
                {
                    //ギミックを動かす

                    HeldGimmick.transform.position = GimmickOffset + hit.point + hit.normal * 0.5f;
                }
                // The drop comes after this frame's move, so the gimmick rests at the last ground
                // point under the cursor.
                if (Input.GetMouseButtonDown(0))
                {
                    LastSelectedGimmick = HeldGimmick;
                    HeldGimmick = null;
                }
                if (Input.GetMouseButtonDown(1))
                {
                    HeldGimmick.transform.Rotate(0, 30, 0);
                }
                if (Input.GetMouseButton(2))
                {
                    // DontRequireReceiver lets gimmicks without a ResetGimmickPosition method
                    // ignore the request.
                    HeldGimmick.SendMessage("ResetGimmickPosition", SendMessageOptions.DontRequireReceiver);
                    HeldGimmick = null;
                }
            }
            else
            {
                if (IsHitMouseRay(LayerMaskToGimmick, out hit))
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        HeldGimmick = hit.collider.gameObject;
                        LastSelectedGimmick = HeldGimmick;
                        GimmickOffset.y = 0;
                        //process to select gimmick
                    }
                }
            }
        }


        bool IsHitMouseRay(int layerMask, out RaycastHit hit)
        {
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            // Hits farther than 1000 units are ignored.
            return Physics.Raycast(ray, out hit, 1000f, layerMask);
        }
    }
}
