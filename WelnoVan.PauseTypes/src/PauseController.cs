using System.Collections.Generic;
using UnityEngine;
using WelnoVan.PauseTypes;

namespace WelnoVan
{
    /// <summary>
    /// Pauses and resumes what its inspector entries reach, and sends their messages.
    /// </summary>
    public class PauseController : MonoBehaviour
    {
        public List<GameObjectAttributes> pauseGameObjects = new List<GameObjectAttributes>();
        public List<TypeAttributes> pauseTypes = new List<TypeAttributes>();
        /// <summary>
        /// What these reach keeps running even inside a paused scope.
        /// </summary>
        public List<GameObjectAttributes> dontPauseGameObjects = new List<GameObjectAttributes>();
        public List<TypeAttributes> dontPauseTypes = new List<TypeAttributes>();
        public List<MessageAttributes> pauseMessages = new List<MessageAttributes>();
        public List<MessageAttributes> unpauseMessages = new List<MessageAttributes>();

        /// <summary>
        /// The listing of the last activation, kept for the matching unpause.
        /// </summary>
        private PausingListing? myListing;

        /// <summary>
        /// Builds the listing from the entries now, so type entries reach objects spawned since start.
        /// </summary>
        public void ActivatePauseProtocol()
        {
            PausingListing listing = new PausingListing(this);
            listing.SetSelectedList(PauseInclusion.Pause);
            Fill(listing.SelectedList, pauseGameObjects, pauseTypes);
            listing.SetSelectedList(PauseInclusion.DontPause);
            Fill(listing.SelectedList, dontPauseGameObjects, dontPauseTypes);

            myListing = listing;
            listing.Pause();
        }

        public void DeactivatePauseProtocol()
        {
            if (myListing.HasValue)
            { myListing.Value.Unpause(); }
        }

        public void PauseIndividualListing(PausingListing listing)
        {
            listing.RefreshPauseList();
            foreach (IPauseProtocolInterpreter pause_data in listing.currentlyPauseList)
            { pause_data.Pause(); }

            Send(listing, pauseMessages);
        }

        /// <summary>
        /// Resumes the entries paused last time, without refreshing the list.
        /// </summary>
        public void UnpauseIndividualListing(PausingListing listing)
        {
            foreach (IPauseProtocolInterpreter pause_data in listing.currentlyPauseList)
            { pause_data.Unpause(); }

            Send(listing, unpauseMessages);
        }

        private void Send(PausingListing listing, List<MessageAttributes> messages)
        {
            foreach (MessageAttributes message in messages)
            {
                foreach (IPauseProtocolInterpreter pause_data in listing.currentlyPauseList)
                {
                    pause_data.SendMessage(message.messageCall, new PauseMessageParameter(this, message.objectData),
                        SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        private static void Fill(List<IPauseProtocolInterpreter> list, List<GameObjectAttributes> objects, List<TypeAttributes> types)
        {
            foreach (GameObjectAttributes entry in objects)
            { Add(list, Reach(entry.gameObject, (int)entry.affects)); }

            foreach (TypeAttributes entry in types)
            {
                foreach (Component component in FindObjectsOfType(entry.script.GetType()))
                {
                    // The type scopes are the GameObject scopes shifted up by one, after JustThisBehaviour.
                    if (entry.affects == TypeAttributes.PausingAffects.JustThisBehaviour)
                    { Add(list, new Component[] { component }); }
                    else
                    { Add(list, Reach(component.gameObject, (int)entry.affects - 1)); }
                }
            }
        }

        /// <summary>
        /// Components of the object (0), of it and its children (1), or of its root and all below (2).
        /// </summary>
        private static Component[] Reach(GameObject game_object, int scope)
        {
            if (scope == 0)
            { return game_object.GetComponents(typeof(Component)); }
            if (scope == 2)
            { game_object = game_object.transform.root.gameObject; }

            return game_object.GetComponentsInChildren<Component>(true);
        }

        private static void Add(List<IPauseProtocolInterpreter> list, Component[] components)
        {
            foreach (Component component in components)
            {
                IPauseProtocolInterpreter pause_data = Interpreter(component);
                // Equals compares the wrapped component, so one reached twice is listed once.
                if (!list.Contains(pause_data))
                { list.Add(pause_data); }
            }
        }

        private static IPauseProtocolInterpreter Interpreter(Component component)
        {
            if (component is Rigidbody)
            { return new RigidBodyPauseInterpreter((Rigidbody)component); }
            if (component is TrailRenderer)
            { return new TrailRendererPauseInterpreter((TrailRenderer)component); }
            if (component is ParticleSystem)
            { return new ParticleSystemPauseInterpreter((ParticleSystem)component); }
            if (component is ParticleEmitter)
            { return new ParticleEmitterPauseInterpreter((ParticleEmitter)component); }
            if (component is Behaviour)
            { return new BehaviourPauseInterpreter((Behaviour)component); }

            return new DummyPauseInterpreter();
        }
    }
}
