/*
 * Wraps Input.anyKeyDown, so callers share one test for new input.
 */
using UnityEngine;

namespace GARTADOR
{
    public static class Utility
    {
        //何かキーかマウスボタンが押されたか
        public static bool IsAnyInput()
        {
            return Input.anyKeyDown;
        }
    }
}
