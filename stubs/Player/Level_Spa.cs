// Stand-in for Unity's scene and prefab files: the spa level.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	static partial class Scenes
	{
		static void RegisterSpa()
		{
			Engine.RegisterScene("Level_Spa", SpaScene);
		}

		static void SpaScene()
		{
		}
	}
}
