// Stand-in for the CN Controls virtual-joystick asset: CnInputManager, reading the engine stand-in's input state.
using UnityEngine;

namespace CnControls
{
	public class CnInputManager
	{
		private CnInputManager() { }

		public static float GetAxis(string axisName) { return Input.GetAxis(axisName); }

		public static bool GetButton(string buttonName) { return Input.GetButton(buttonName); }

		public static bool GetButtonDown(string buttonName) { return Input.GetButtonDown(buttonName); }

	}
}
