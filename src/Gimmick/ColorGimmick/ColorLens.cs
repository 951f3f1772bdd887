/*
 * A colored crystal that lets lasers of its own color pass and spawns a recolored laser for
 * others. Start picks a crystal material from Resources by color, using red for any value not
 * listed. A color-aware hit returns the incoming direction unchanged when no laser prefab is set
 * or the colors match. Otherwise it spawns a laser at the hit point with that direction and the
 * lens color and returns a zero vector.
 */
using UnityEngine;

namespace GARTADOR
{
    public class ColorLens : ColorGimmick
    {
        [SerializeField]
        private LaserColor.Color myColor;

        [SerializeField]
        GameObject laser;

        //色に合わせてマテリアルを設定する
        void Start()
        {
            switch (myColor)
            {
                case LaserColor.Color.White:
                    GetComponent<MeshRenderer>().material = Resources.Load("Materials/Crystal/CrystalWhite") as Material;
                    break;
                case LaserColor.Color.Blue:
                    GetComponent<MeshRenderer>().material = Resources.Load("Materials/Crystal/CrystalBlue") as Material;
                    break;
                case LaserColor.Color.Green:
                    GetComponent<MeshRenderer>().material = Resources.Load("Materials/Crystal/CrystalGreen") as Material;
                    break;
                default:
                    GetComponent<MeshRenderer>().material = Resources.Load("Materials/Crystal/CrystalRed") as Material;
                    break;
            }
        }

        //通常ギミックのレーザーの挙動
        public override Vector3 HitLaser(RaycastHit hit, Vector3 laserVec)
        {
            // Without color information the lens leaves the beam's direction unchanged.
            return laserVec;
        }

        //色ギミック時のレーザーの挙動
        public override Vector3 HitLaserToColorGimmick(LaserColor laserColor, RaycastHit hit, Vector3 laserVec)
        {
            if (laser == null || laserColor.NowColor == myColor)
            {
                return laserVec;
            }
            // 色を変えたらLaserを追加する。
            GameObject tmp = Instantiate(laser, hit.point, Quaternion.identity);
            // The spawned laser is given the incoming direction and then recolored to this lens's
            // color.
            tmp.GetComponent<Laser>().vector = laserVec;
            tmp.GetComponent<LaserColor>().SetColor(myColor);
            return Vector3.zero;
        }
    }
}
