// Stand-in for Unity's scene and prefab files: the facial care level and its popups.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	static partial class Scenes
	{
		static void RegisterFacialCare()
		{
			Engine.RegisterScene("Level_FacialCare", FacialCareScene);
		}

		static void FacialCareScene()
		{
		}
	}
}
