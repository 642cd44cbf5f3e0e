/*
 * Adapts Unity components to the pause protocol: each struct wraps one component and reports
 * whether it is valid and worth pausing. On Pause it saves any state it changes so that Unpause
 * can put that state back. Pause must come before Unpause, because Unpause restores values
 * captured by Pause. Equality depends on the wrapped component, so list lookups such as Remove
 * match interpreters built separately for the same component. A constructor given a missing
 * component logs a warning and leaves the reference null, so IsValid later returns false.
 */
using UnityEngine;

namespace WelnoVan.PauseTypes
{
	//A dummy type of pause interpreter, does absoulute nothing
    struct DummyPauseInterpreter : IPauseProtocolInterpreter
    {
        public bool IsValid()
        { return true; }

        public string GetName()
		{ return "Dummy"; }

		public void Pause() { }

        public void Unpause() { }

        public bool ShouldPause()
        { return false; }

        public void SendMessage(string message, PauseMessageParameter parameter, SendMessageOptions options)
        { }

        public override bool Equals(object obj)
        {
            // Any two dummies are equal, since the struct holds no state.
            return obj != null && typeof(DummyPauseInterpreter) == obj.GetType();
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    struct BehaviourPauseInterpreter : IPauseProtocolInterpreter
    {
        private Behaviour myBehaviour;
        private string myName;

        public BehaviourPauseInterpreter(Behaviour a_behaviour)
        {
            // Unity's bool conversion treats a destroyed object as missing, as well as a null
            // reference.
            if (a_behaviour)
            {
                myBehaviour = a_behaviour;
                // The name is the GameObject name followed by the runtime type, and it only
                // appears in warnings.
                myName = myBehaviour.gameObject.name + " " + a_behaviour.GetType().ToString();
            }
            else
            {
                myBehaviour = null;
                myName = null;
                Debug.LogWarning("Invalid, missing bahaviour");
            }
        }

        public string GetName()
        { return myName; }

        public bool IsValid()
        {
            // This also fails once the behaviour is destroyed after construction, and the warning
            // is logged again on every check.
            if (!myBehaviour)
            {
                Debug.LogWarning(myName + " is invalid");
                return false;
            }

            return true;
        }

        public bool ShouldPause()
        {
            // Through RefreshPauseList, behaviours that are already disabled are left out, so
            // Unpause does not switch on a behaviour that was off before the pause.
            return myBehaviour && myBehaviour.enabled;
        }

        public void Unpause()
        {
            myBehaviour.enabled = true;
        }

        public void Pause()
        {
            myBehaviour.enabled = false;
        }

        public override bool Equals(object obj)
        {
            if (typeof(BehaviourPauseInterpreter) == obj.GetType())
            {
                // Unity's == on the two wrapped behaviours decides equality, so separately built
                // interpreters for one behaviour match.
                return ((BehaviourPauseInterpreter)obj).myBehaviour == myBehaviour;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // The hash comes from the component, so interpreters that are equal also hash alike.
            return myBehaviour.GetHashCode();
        }

        public void SendMessage(string message, PauseMessageParameter parameter, SendMessageOptions options)
        {
            // Forwards to Unity's SendMessage on the behaviour's GameObject with the parameter
            // struct as the single argument. The options value decides whether a missing receiver
            // raises an error.
            myBehaviour.SendMessage(message, parameter, options);
        }
    }

    public struct TrailRendererPauseInterpreter : IPauseProtocolInterpreter
    {
        private TrailRenderer myTrailRenderer;
        /// <summary>
        /// Trail lifetime captured by Pause. It stays 0 until then, so an Unpause with no earlier
        /// Pause sets the time to 0.
        /// </summary>
        private float myOrginalTime;
        private string myName;

        public TrailRendererPauseInterpreter(TrailRenderer a_trail_renderer)
        {
            if (a_trail_renderer)
            {
                myTrailRenderer = a_trail_renderer;
                myOrginalTime = 0;
                myName = a_trail_renderer.gameObject.name + " " + typeof(TrailRenderer).ToString();
            }
            else
            {
                myTrailRenderer = null;
                myOrginalTime = 0;
                myName = "";
                Debug.LogWarning(" Trail Renderer is Invalid");
            }
        }

        public string GetName()
        { return myName; }

        public bool IsValid()
        {
            if (!myTrailRenderer)
            {
                Debug.LogWarning(myName + " Trailer Renderer missing");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Every valid trail is paused, whatever its current state.
        /// </summary>
        public bool ShouldPause()
        { return true; }

        public void Pause()
        {
            // An infinite time keeps existing trail points from expiring while paused. Pause and
            // Unpause must alternate, because a second Pause would save infinity as the original
            // time. Held in an interface-typed list, the struct is boxed, so the saved value
            // persists in that boxed copy between calls.
            myOrginalTime = myTrailRenderer.time;
            myTrailRenderer.time = float.PositiveInfinity;
        }

        public void Unpause()
        { myTrailRenderer.time = myOrginalTime; }

        public override bool Equals(object obj)
        {
            if (typeof(TrailRendererPauseInterpreter) == obj.GetType())
            { return ((TrailRendererPauseInterpreter)obj).myTrailRenderer == myTrailRenderer; }

            return false;
        }

        public override int GetHashCode()
        { return myTrailRenderer.GetHashCode(); }

	    public void SendMessage( string message, PauseMessageParameter parameter, SendMessageOptions options ) {}

    }

    struct RigidBodyPauseInterpreter : IPauseProtocolInterpreter
    {

        Rigidbody myRigidbody;
        /// <summary>
        /// These velocity, constraint and kinematic values are captured by Pause and read back by
        /// Unpause.
        /// </summary>
        Vector3 myVelocity;
        Vector3 myAngleVelocity;
        string myName;
        bool originalKinematic;
        RigidbodyConstraints orginalConstraints;

        public RigidBodyPauseInterpreter(Rigidbody a_rigidbody)
        {
            if (a_rigidbody)
            {
                myRigidbody = a_rigidbody;
                myVelocity = Vector3.zero;
                myAngleVelocity = Vector3.zero;
                myName = a_rigidbody.gameObject.name + " " + typeof(Rigidbody).ToString();
                orginalConstraints = RigidbodyConstraints.None;
                originalKinematic = false;
            }
            else
            {
                myRigidbody = null;
                myVelocity = Vector3.zero;
                myAngleVelocity = Vector3.zero;
                myName = "";
                orginalConstraints = RigidbodyConstraints.None;
                originalKinematic = false;
                Debug.LogWarning("PauseProtocolRigidBody, Rigidbody missing");
            }
        }



        public string GetName()
        { return myName; }

        public bool IsValid()
        {
            if (!myRigidbody)
            {
                Debug.LogWarning(GetName() + " rigidbody missing");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Every valid rigidbody is paused, whether it is moving or not.
        /// </summary>
        public bool ShouldPause()
        { return true; }

        public void Pause()
        {
            //Saves velocities
            myVelocity = myRigidbody.velocity;
            myAngleVelocity = myRigidbody.angularVelocity;

            // The previous constraints and kinematic flag are saved before being overwritten, so
            // that Unpause can restore them exactly.
            orginalConstraints = myRigidbody.constraints;
            // Freezing both position and rotation and then making the body kinematic stops all
            // physics motion during the pause.
            myRigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;

            originalKinematic = myRigidbody.isKinematic;
            myRigidbody.isKinematic = true;

        }

        public void Unpause()
        {
            // The kinematic flag is restored first, because saved velocities are only reapplied to
            // a non-kinematic body. Example: a dynamic body paused while moving at (0, 5, 0) gets
            // that velocity back, while a body that was kinematic keeps its current velocity.
            myRigidbody.isKinematic = originalKinematic;
            //if it is/was kinematic lets not unfreeze it
            if (!myRigidbody.isKinematic)
            {
                myRigidbody.velocity = myVelocity;
                myRigidbody.angularVelocity = myAngleVelocity;
            }
            // Constraints are restored last, after any velocities have been applied.
            myRigidbody.constraints = orginalConstraints;
        }

        public override bool Equals(object obj)
        {
            if (typeof(RigidBodyPauseInterpreter) == obj.GetType())
            { return ((RigidBodyPauseInterpreter)obj).myRigidbody == myRigidbody; }

            return false;
        }

        public override int GetHashCode()
        { return myRigidbody.GetHashCode(); }

	    public void SendMessage( string message, PauseMessageParameter parameter, SendMessageOptions options ) {}

    }

    public struct ParticleSystemPauseInterpreter : IPauseProtocolInterpreter
    {
        ParticleSystem myParticleSystem;
        string myName;

        public ParticleSystemPauseInterpreter(ParticleSystem component)
        {
            if (component)
            {
                myParticleSystem = component;
                myName = component.gameObject.name + " " + myParticleSystem.GetType().ToString();
            }
            else
            {
                myParticleSystem = null;
                myName = "";
                Debug.LogWarning("ParticleSystemPauseInterpreter, ParticleSystem missing");
            }

        }

        public string GetName()
        {
            return myName;
        }

        public bool IsValid()
        {
            if (!myParticleSystem)
            {
                Debug.LogWarning(GetName() + " particle system missing");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Systems that are stopped or already paused are skipped, so Unpause's Play does not start
        /// one that was not running.
        /// </summary>
        public bool ShouldPause()
        { return myParticleSystem.isPlaying; }

        public void Pause()
        { myParticleSystem.Pause(); }

        /// <summary>
        /// Play resumes a paused system from the point where it stopped.
        /// </summary>
        public void Unpause()
        { myParticleSystem.Play(); }

        public override bool Equals(object obj)
        {
            if (typeof(ParticleSystemPauseInterpreter) == obj.GetType())
            {
                ParticleSystemPauseInterpreter other = (ParticleSystemPauseInterpreter)obj;
                return myParticleSystem == other.myParticleSystem;
            }

            return false;
        }

        public override int GetHashCode()
        { return myParticleSystem.GetHashCode(); }

	    public void SendMessage( string message, PauseMessageParameter parameter, SendMessageOptions options ) {}

    }

    public struct ParticleEmitterPauseInterpreter : IPauseProtocolInterpreter
    {
        ParticleEmitter myParticleEmitter;
        string myName;

        public ParticleEmitterPauseInterpreter(ParticleEmitter component)
        {
            if (component)
            {
                myParticleEmitter = component;
                myName = component.gameObject.name + " " + typeof(ParticleEmitter).ToString();
            }
            else
            {
                myParticleEmitter = null;
                myName = "";
                Debug.LogWarning("ParticleEmitterPauseInterpreter, ParticleEmitter missing");
            }
        }

        public string GetName()
        {
            return myName;
        }

        public bool IsValid()
        {
            if (!myParticleEmitter)
            {
                Debug.LogWarning(GetName() + " particle emitter missing");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only enabled emitters are paused, so Unpause does not enable one that was off before.
        /// </summary>
        public bool ShouldPause()
        { return myParticleEmitter.enabled; }

        /// <summary>
        /// Disabling the component stops emission until Unpause enables it again.
        /// </summary>
        public void Pause()
        { myParticleEmitter.enabled = false; }

        public void Unpause()
        { myParticleEmitter.enabled = true; }


        public override bool Equals(object obj)
        {
            if (typeof(ParticleEmitterPauseInterpreter) == obj.GetType())
            { return ((ParticleEmitterPauseInterpreter)obj).myParticleEmitter == myParticleEmitter; }

            return false;
        }

        public override int GetHashCode()
        {
            return myParticleEmitter.GetHashCode();
        }

	    public void SendMessage( string message, PauseMessageParameter parameter, SendMessageOptions options ) {}

    }



}
