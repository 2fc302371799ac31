/*
 * Runs a coroutine on the Platform singleton, made when the scene has none.
 */
using System.Collections;
using UnityEngine;

namespace PriveLio
{
    public static class TaskManager
    {
        public static Coroutine StartCoroutine(IEnumerator routine)
        {
            return Platform.Info.StartCoroutine(routine);
        }
    }
}
