using UnityEngine;

namespace WelnoVan.PauseTypes
{
    /// <summary>
    /// Wraps one component so a PausingListing can pause and resume it.
    /// </summary>
    public interface IPauseProtocolInterpreter
    {
        /// <summary>
        /// False once the wrapped component is missing or destroyed.
        /// </summary>
        bool IsValid();
        string GetName();
        /// <summary>
        /// Whether the component is in a state worth pausing right now.
        /// </summary>
        bool ShouldPause();
        void Pause();
        void Unpause();
        void SendMessage(string message, PauseMessageParameter parameter, SendMessageOptions options);
    }
}
