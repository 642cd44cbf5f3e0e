using System;
using UnityEngine;

namespace WelnoVan.PauseTypes
{
    [Serializable]
    public class GameObjectAttributes
    {
        public GameObject gameObject;
        /// <summary>
        /// this allows the user to select how much affects the pause system and our pausing
        /// </summary>
        public PausingAffects affects;

        /// <summary>
        /// Scope of a GameObject entry, from the object alone up to its whole root hierarchy.
        /// </summary>
        public enum PausingAffects
        {
            TheGameObject           = 0,
            GameObjectAndChildren   = 1,
            RootAndChildren         = 2,
        };
    }

    [Serializable]
    public class TypeAttributes
    {
        /// <summary>
        /// Typed as a plain Object so any script or component can be assigned in the inspector.
        /// </summary>
        public UnityEngine.Object script;
        /// <summary>
        /// this allows the user to select how much affects the pause system and our pausing
        /// </summary>
        public PausingAffects affects;

        /// <summary>
        /// Adds a scope of just this one behaviour ahead of the GameObject scopes; numbering
        /// differs from GameObjectAttributes, so values are not interchangeable.
        /// </summary>
        public enum PausingAffects
        {
            JustThisBehaviour           = 0,
            TheGameObject               = 1,
            GameObjectAndChildren       = 2,
            RootAndChildren             = 3,
        };
    }

    [Serializable]
    public class MessageAttributes
    {
        /// <summary>
        /// Method name passed to SendMessage on the interpreters.
        /// </summary>
        public string messageCall;
        public UnityEngine.Object objectData; //user defined, sent with the SendMessageCall
    }
}
