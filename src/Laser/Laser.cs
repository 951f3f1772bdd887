/*
 * Traces a laser as a chain of raycasts starting from its object's position. A laser created while
 * play is in the Laser state fires once on Start and then disables itself, so its Update never
 * runs. Any other laser fires once whenever RuleManager allows a shot. Each GimmickBase it hits
 * returns the next direction, and the trace continues from the hit point.
 */
using UnityEngine;

namespace GARTADOR
{
    [RequireComponent(typeof(LaserColor))]
    public class Laser : MonoBehaviour
    {
        public Vector3 vector;

        bool isFired;

        //色レンズが出したレーザーは出た時に撃つ
        void Start()
        {
            if (GamePlayManager.instance != null && GamePlayManager.instance.state == GamePlayManager.State.Laser)
            {
                Cast();
                enabled = false;
            }
        }

        //ショットボタンが押されたら撃てるようになり次第撃つ
        void Update()
        {
            if (RuleManager.instance == null || !RuleManager.instance.IsShootable)
            {
                // Clearing the flag while shooting is barred lets the next shootable period fire
                // once more.
                isFired = false;
                return;
            }
            if (!isFired && RuleManager.instance.IsShootableLaser())
            {
                isFired = true;
                RuleManager.instance.ShootLaser();
                Cast();
            }
        }

        //ギミックに当たるたびに向きを変えて進む
        void Cast()
        {
            var laserColor = GetComponent<LaserColor>();
            Debug.Log("Laser " + laserColor.NowColor + " from " + transform.position);
            Vector3 origin = transform.position;
            Vector3 laserVec = vector;
            RaycastHit hit;
            // The trace stops on a zero direction, on no hit within 1000 units, or on a collider
            // without a GimmickBase.
            while (laserVec != Vector3.zero && Physics.Raycast(new Ray(origin, laserVec), out hit, 1000f, -1))
            {
                var gimmick = hit.collider.GetComponent<GimmickBase>();
                if (gimmick == null)
                {
                    break;
                }
                Debug.Log("Laser " + laserColor.NowColor + " hit " + hit.collider.gameObject.name + " at " + hit.point);
                var colorGimmick = gimmick as ColorGimmick;
                laserVec = colorGimmick != null ? colorGimmick.HitLaserToColorGimmick(laserColor, hit, laserVec) : gimmick.HitLaser(hit, laserVec);
                origin = hit.point;
            }
        }
    }
}
