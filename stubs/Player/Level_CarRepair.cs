// Stand-in for Unity's scene and prefab files: the car repair level and its popups.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	static partial class Scenes
	{
		static void RegisterCarRepair()
		{
			Engine.RegisterScene("Level_CarRepair", CarRepairScene);
		}

		static void CarRepairScene()
		{
		}
	}
}
