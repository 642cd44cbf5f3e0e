// Stand-in for the TransitionKit scene-transition package (namespace Prime31.TransitionKit): a timed squares transition that signals when the screen is covered.
using System;
using UnityEngine;

namespace Prime31.TransitionKit
{
    public class SquaresTransition
    {
        public float duration;
        public Vector2 squareSize;
        public Color squareColor;
    }

    public class TransitionKit : MonoBehaviour
    {
        private static TransitionKit kit;
        public static event Action onScreenObscured;

        private SquaresTransition current;
        private float elapsed;
        private bool obscured;

        static TransitionKit()
        {
            Engine.OnReset += () =>
            {
                kit = null;
                onScreenObscured = null;
            };
        }

        public static TransitionKit instance
        {
            get
            {
                if (!kit)
                {
                    var go = new GameObject("TransitionKit");
                    DontDestroyOnLoad(go);
                    kit = go.AddComponent<TransitionKit>();
                }
                return kit;
            }
        }

        public void transitionWithDelegate(SquaresTransition transition)
        {
            current = transition;
            elapsed = 0f;
            obscured = false;
        }

        void Update()
        {
            if (current == null) return;
            elapsed += Time.deltaTime;
            if (!obscured && elapsed >= current.duration / 2f)
            {
                obscured = true;
                Action handlers = onScreenObscured;
                onScreenObscured = null;
                if (handlers != null) handlers();
            }
            if (elapsed >= current.duration) current = null;
        }
    }
}
