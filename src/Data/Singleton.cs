/*
 * Creates T on a new, persistent GameObject the first time Instance is read, and returns that same
 * component on every later read.
 */
using UnityEngine;

namespace Data
{
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		#region Fields

		private static T	_instance;
		public static T		Instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject gameObject = new GameObject("Singleton : " + typeof(T).Name);					
					
					_instance = gameObject.AddComponent<T>();
					
					DontDestroyOnLoad(gameObject);
				}
				
				return _instance;
			}
		}
		
		#endregion
	}
}
