/*
 * Holds a laser's current colour. It is set from scene data through the serialized field or at
 * runtime through SetColor, and read through NowColor.
 */
using UnityEngine;

namespace GARTADOR
{
    public class LaserColor : MonoBehaviour
    {
        public enum Color
        {
            White,
            Red,
            Green,
            Blue,
        }

        [SerializeField]
        Color nowColor;

        public Color NowColor
        {
            get
            {
                return nowColor;
            }
        }

        public void SetColor(Color color)
        {
            nowColor = color;
        }
    }
}
