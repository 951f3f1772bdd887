// Replacement for the iTween asset (not iTween itself): MoveTo and ShakePosition as GARTADOR calls them,
// run as a coroutine of an iTween component on the target, one step a stand-in frame (1/60 s).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    static readonly System.Random random = new System.Random();

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        var from = target.transform.position;
        Run(target, time, t => target.transform.position = from + (position - from) * t);
    }

    // Moves it by up to x and y at random each frame for that time, then puts it back.
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        var from = target.transform.position;
        float x = (float)args["x"], y = (float)args["y"];
        Run(target, (float)args["time"], t => target.transform.position = t < 1 ? from + new Vector3(x * Random(), y * Random(), 0) : from);
    }

    static float Random() => (float)(random.NextDouble() * 2 - 1);

    static void Run(GameObject target, float time, Action<float> step) => target.AddComponent<iTween>().StartCoroutine(Tween((int)Math.Round(time * 60), step));

    static IEnumerator Tween(int frames, Action<float> step)
    {
        for (int i = 1; i <= frames; i++)
        {
            yield return null;
            step((float)i / frames);
        }
    }
}
