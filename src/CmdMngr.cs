/*
 * Keeps one CmdMngr component that persists across scene loads and carries the string valueDataKey
 * between them.
 */
using UnityEngine;


namespace Phonics
{
	public class CmdMngr : MonoBehaviour {
		
		// singletone  -------------------
		private static CmdMngr _instance = null;
		public static CmdMngr instance
		{
			get
			{
				
				// Unity's overloaded boolean test also treats a destroyed component as missing, so
				// a lost instance is looked up again or recreated on a new GameObject named
				// CmdMngr.
				if (!_instance)
				{
					_instance = (CmdMngr) GameObject.FindObjectOfType(typeof(CmdMngr));
					Debug.Log("CmdMngr.get 0.0  instance: " + _instance);
					if (!_instance)
					{
						var instanceObj = new GameObject();
						instanceObj.name = "CmdMngr";
						_instance = instanceObj.AddComponent(typeof(CmdMngr)) as CmdMngr;
						Debug.Log("CmdMngr.get.0.1 _instance is null");
					}
				}
				return _instance;
			}
		}
		
		// Called while initializing scene
		private void Awake()
		{
			Debug.Log("CmdMngr.Awake.0");
			if (instance == null)
			{
				Debug.Log("CmdMngr.Awake.a.2  instance is null    try instance: " + instance);
				_instance = this;				
			}
			DontDestroyOnLoad(this);
		}

		// end singletone  ----------------------

		public string valueDataKey = "";


	}
}
