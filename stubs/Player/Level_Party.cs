// Stand-in for Unity's scene and prefab files: the pool party level and its popups.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	static partial class Scenes
	{
		static void RegisterParty()
		{
			Engine.RegisterScene("Level_Party", PartyScene);
		}

		static void PartyScene()
		{
		}
	}
}
