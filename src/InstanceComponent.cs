using UnityEngine;

/// <summary>
/// One instance per type: the registered one, else the one in the scene, else a new one.
/// </summary>
public class InstanceComponent<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T _instance;

	public static T Instance
	{
		get
		{
			if(_instance==null)
				_instance = FindObjectOfType<T>();
			if(_instance==null)
				_instance = new GameObject(typeof(T).Name).AddComponent<T>();
			return _instance;
		}
	}

	protected virtual void Awake ()
	{
		_instance = this as T;
	}
}
