/*
 * Base for laser gimmicks: Awake records the world position and rotation, ResetGimmickPosition
 * restores them, and each subclass's HitLaser handles a laser hit and returns the next direction.
 */
using UnityEngine;

namespace GARTADOR
{
    public abstract class GimmickBase : MonoBehaviour
    {
        Vector3 defaultPosition;

        Quaternion defaultRotation;

        //初期位置を覚えておく
        void Awake()
        {
            defaultPosition = transform.position;
            defaultRotation = transform.rotation;
        }

        //レーザーが当たった時の挙動、次に進む向きを返す
        public abstract Vector3 HitLaser(RaycastHit hit, Vector3 laserVec);

        //初期位置に戻す
        public void ResetGimmickPosition()
        {
            transform.position = defaultPosition;
            transform.rotation = defaultRotation;
        }
    }
}
