using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// What the host keeps of the built scene: the game's controllers, the cameras and the screens
	/// (panes, popups and overlays) that `show` reports.
	/// </summary>
	public class Scene
	{
		public GameController control;
		public UIControl ui;
		public Camera uiCamera;
		public Camera mainCamera;
		public List<GameObject> screens = new List<GameObject>();
	}
}
