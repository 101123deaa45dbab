/*
 * Creates and deletes its intro video panel along with itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
	public class UIIntroMgr : UIMgr
	{
		public UIIntroVideo video;

		public override void Create ()
		{
			video.Create();
		}

		public override void Delete ()
		{
			video.Delete();
		}
	}
}
