/*
 * Returns each direct child that has a GimmickBase to its starting position. Deeper descendants
 * and children without one are left alone.
 */
using UnityEngine;

namespace GARTADOR
{
    public class GimmickParent : MonoBehaviour
    {
        //子のギミックをすべて初期位置に戻す
        public void OnReset()
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                var gimmick = transform.GetChild(i).GetComponent<GimmickBase>();
                if (gimmick != null)
                {
                    gimmick.ResetGimmickPosition();
                }
            }
        }
    }
}
