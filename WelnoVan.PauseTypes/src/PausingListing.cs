/*
 * Groups the interpreters that one pause request acts on: a list to pause, a list to exempt, and a
 * filtered list of what is actually paused. RefreshPauseList rebuilds that filtered list from
 * current state, and Pause and Unpause hand the whole listing to the owning PauseController. The
 * lists are reference types, so every copy of this struct shares them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace WelnoVan.PauseTypes
{
    public struct PausingListing
    {
        public List<IPauseProtocolInterpreter> pauseInterpreterList;
        public List<IPauseProtocolInterpreter> nonPauseInterpreterList;

        public List<IPauseProtocolInterpreter> currentlyPauseList;
        public List<IPauseProtocolInterpreter> currentInterpreterList;

        private PauseController myPauseController;

        public PausingListing(PauseController pause_controller)
        {
            pauseInterpreterList = new List<IPauseProtocolInterpreter>();
            nonPauseInterpreterList = new List<IPauseProtocolInterpreter>();
            currentlyPauseList = new List<IPauseProtocolInterpreter>();
            // Stays null until SetSelectedList picks one of the two source lists.
            currentInterpreterList = null;

            myPauseController = pause_controller;
        }

        public bool IsValid()
        {
            // Only the pause list is checked, and the loop stops at the first invalid entry, which
            // logs its own warning.
            foreach (IPauseProtocolInterpreter pause_data in pauseInterpreterList)
            {
                if (!pause_data.IsValid())
                { return false; }
            }

            return true;
        }

        public List<IPauseProtocolInterpreter> SetSelectedList(PauseInclusion inclusion)
        {
            // Any inclusion other than Pause or DontPause leaves this null, so callers must handle
            // a null return.
            currentInterpreterList = null;

            //if pause, we pause the specific list
            if (inclusion == PauseInclusion.Pause)
            { currentInterpreterList = pauseInterpreterList; }
            else if (inclusion == PauseInclusion.DontPause)
            { currentInterpreterList = nonPauseInterpreterList; }

            return currentInterpreterList;
        }

        public List<IPauseProtocolInterpreter> SelectedList { get { return currentInterpreterList; } }

        public void RefreshPauseList()
        {
            currentlyPauseList.Clear();
            // Rebuilt from scratch on each call. Example: the pause list holds A and B, both valid
            // and enabled, and the exempt list holds A, so the result is B alone. Remove matches A
            // through the interpreters' Equals on the wrapped component.
            foreach (IPauseProtocolInterpreter pause_data in pauseInterpreterList)
            {
                if (pause_data.IsValid() && pause_data.ShouldPause()) //check valid here, not when were sent here
                { currentlyPauseList.Add(pause_data); }
            }

            //Removes the not pausing bahaviours
            foreach (IPauseProtocolInterpreter pause_data in nonPauseInterpreterList)
            { currentlyPauseList.Remove(pause_data); }
        }

        public void Pause()
        {
            // This struct is passed by value, but the controller still reaches the same lists
            // through the shared references.
            myPauseController.PauseIndividualListing(this);
        }

        public void Unpause()
        {
            myPauseController.UnpauseIndividualListing(this);
        }

    }
}
