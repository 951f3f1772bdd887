/*
 * Base for gimmicks whose response to a laser hit also depends on the laser's color.
 */
using UnityEngine;

namespace GARTADOR
{
    public abstract class ColorGimmick : GimmickBase
    {
        public abstract Vector3 HitLaserToColorGimmick(LaserColor laserColor, RaycastHit hit, Vector3 laserVec);
    }
}
