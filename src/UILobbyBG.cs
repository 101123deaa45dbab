/*
 * Lobby background panel with no behaviour beyond its UIBase base.
 */
using UnityEngine;

namespace Phonics
{
	public class UILobbyBG : UIBase
	{
	}
}
