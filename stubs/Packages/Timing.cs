// Stand-in for the MovementEffects coroutine package: float-yielding coroutines stepped on Timing's own scaled-time clock.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    public class Timing : MonoBehaviour
    {
        private class Routine
        {
            public IEnumerator<float> body;
            public float due;
            public bool dead;
        }

        private static Timing instance;
        private static float clock;
        private static readonly List<Routine> routines = new List<Routine>();

        static Timing()
        {
            Engine.OnReset += () =>
            {
                instance = null;
                clock = 0f;
                routines.Clear();
            };
        }

        public static void RunCoroutine(IEnumerator<float> body)
        {
            if (!instance)
            {
                var go = new GameObject("Timing");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<Timing>();
            }
            var r = new Routine { body = body };
            routines.Add(r);
            Step(r);
        }

        public static float WaitForSeconds(float seconds)
        {
            return clock + seconds;
        }

        public static void KillAllCoroutines()
        {
            foreach (var r in routines) r.dead = true;
            routines.Clear();
        }

        private static void Step(Routine r)
        {
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (more && !r.dead)
            {
                r.due = r.body.Current;
            }
            else
            {
                r.dead = true;
                routines.Remove(r);
            }
        }

        void Update()
        {
            clock += Time.deltaTime;
            foreach (var r in routines.ToArray())
            {
                if (!r.dead && r.due <= clock + 0.0001f) Step(r);
            }
        }
    }
}
