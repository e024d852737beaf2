/*
 * Logs the game-opened event when the splash object starts.
 */
using UnityEngine;

namespace SuperSushiMerge
{
	public class SplashScreen : MonoBehaviour 
	{
		void Start()
		{
			Reg.LogEventGameOpened();
		}
	}
}
