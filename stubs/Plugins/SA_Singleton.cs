// Stand-in for the plug-in toolkit's MonoBehaviour singleton base (SA_Singleton<T>).
using UnityEngine;

/// <summary>One live instance of T: the one in the scene, or one made on a new GameObject when there is none.</summary>
public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (T)FindObjectOfType(typeof(T));
				if (_instance == null)
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return _instance;
		}
	}
}
