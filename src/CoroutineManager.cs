/*
 * Caches WaitForSeconds objects by duration, after Round(2), so coroutines reuse one instance per
 * duration instead of allocating a new one each time. The waits list mirrors the cached keys for
 * the inspector.
 */
using UnityEngine;
using SYLELIX;
using System.Collections.Generic;

public class CoroutineManager : SingletonMono<CoroutineManager>
{
    [SerializeField] List<float> waits = new List<float>();
    Dictionary<float, WaitForSeconds> waitDictionary = new Dictionary<float, WaitForSeconds>();

    WaitForSeconds wait(float seconds)
    {
        seconds = seconds.Round(2);
        if (!waitDictionary.ContainsKey(seconds))
        {
            waitDictionary[seconds] = new WaitForSeconds(seconds);

            waits.Add(seconds);
        }

        return waitDictionary[seconds];
    }

    public static WaitForSeconds Wait(float seconds)
    {
        return SingletonMono<CoroutineManager>.Instance.wait(seconds);
    }
}
