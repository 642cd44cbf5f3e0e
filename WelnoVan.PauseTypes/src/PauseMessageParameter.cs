using UnityEngine;

namespace WelnoVan.PauseTypes
{
	public struct PauseMessageParameter
	{
		PauseController pause_controller;
		Object object_data;

		/// <summary>
		/// Either argument may be null; nothing here checks them.
		/// </summary>
		public PauseMessageParameter(PauseController pause, Object the_object_data )
		{
			pause_controller = pause;
			object_data = the_object_data;
		}

		/// <summary>
		/// Lets a message receiver reach the controller that sent the message.
		/// </summary>
		public PauseController PauseController { get { return pause_controller; } }
		/// <summary>
		/// for user defined usage, to help determinange what we send to our system when a pause function is called
		/// </summary>
		public Object ObjectData { get { return object_data; } }
	}
}
