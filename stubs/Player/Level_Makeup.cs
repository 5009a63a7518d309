// Stand-in for Unity's scene and prefab files: the makeup level and its popups.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	static partial class Scenes
	{
		static void RegisterMakeup()
		{
			Engine.RegisterScene("Level_Makeup", MakeupScene);
		}

		static void MakeupScene()
		{
		}
	}
}
