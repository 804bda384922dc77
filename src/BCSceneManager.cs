using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A stack of scene names of which only the top scene is loaded: a visit builds the scene afresh and leaving
/// destroys it. Changes run one at a time; one asked for while another runs waits its turn.
/// </summary>
public class BCSceneManager : Singleton<BCSceneManager>
{
	public enum ACTION
	{
		ACTION_PUSH,
		ACTION_POP,
		ACTION_REPLACE,
		ACTION_POPFORNAME,
		ACTION_INSERT,
		ACTION_BACKKEY,
	}

	public class SceneInfo
	{
		public string name;
		public GameObject scene;
	}

	public delegate void SceneChangeHandler(string sceneName);
	public delegate void ExitHandler();

	public event SceneChangeHandler SceneChageStart;
	public event SceneChangeHandler SceneChageEnd;
	public event ExitHandler Exit;

	public float sceneChageStartDelay = 0f;
	public bool resourceAutoUnLoad = false;

	readonly List<string> stack = new List<string>();
	readonly Queue<KeyValuePair<ACTION, string[]>> pending = new Queue<KeyValuePair<ACTION, string[]>>();
	SceneInfo current = new SceneInfo { name = string.Empty };
	BCScene currentScene;
	bool isChanging;

	/// <summary>The scene names, bottom first.</summary>
	public IList<string> SceneStack { get { return stack.AsReadOnly(); } }
	public bool IsChanging { get { return isChanging; } }

	public SceneInfo CurrentScene()
	{
		return current;
	}

	/// <summary>The BCScene of the loaded scene (it registers itself when it wakes).</summary>
	public BCScene CurrentBCScene()
	{
		if (currentScene == null && current.scene != null)
			currentScene = current.scene.GetComponentInChildren<BCScene>(true);
		return currentScene;
	}

	public void RegisterScene(BCScene scene)
	{
		currentScene = scene;
		if (current.scene == null)
			current.scene = scene.transform.root.gameObject;
	}

	public void Action(ACTION action, params string[] args)
	{
		if (action == ACTION.ACTION_BACKKEY)
		{
			if (!isChanging)
				BackKey();
			return;
		}
		if (action == ACTION.ACTION_POP && stack.Count <= 1 && !isChanging)
		{
			if (Exit != null)
				Exit();
			return;
		}
		pending.Enqueue(new KeyValuePair<ACTION, string[]>(action, args));
		if (!isChanging)
			StartCoroutine(RunPending());
	}

	void BackKey()
	{
		BCScene scene = CurrentBCScene();
		if (scene == null)
			return;
		BCLayer top = scene.TopLayer();
		if (top != null)
			top.EndLayer();
		else
			scene.EndScene();
	}

	IEnumerator RunPending()
	{
		isChanging = true;
		while (pending.Count > 0)
		{
			KeyValuePair<ACTION, string[]> next = pending.Dequeue();
			List<string> target = NextStack(next.Key, next.Value);
			if (target == null)
				continue;
			if (target.Count == 0)
			{
				if (Exit != null)
					Exit();
				continue;
			}
			string name = target[target.Count - 1];

			if (SceneChageStart != null)
				SceneChageStart(name);
			if (sceneChageStartDelay > 0f)
				yield return new WaitForSeconds(sceneChageStartDelay);

			try
			{
				if (!string.IsNullOrEmpty(current.name))
					SceneManager.UnloadScene(current.name);
				stack.Clear();
				stack.AddRange(target);
				current = new SceneInfo { name = name };
				currentScene = null;
				current.scene = SceneManager.LoadScene(name);
			}
			catch (System.Exception e)
			{
				Debug.LogError("BCSceneManager: scene " + name + " failed: " + e);
			}

			if (resourceAutoUnLoad)
				Resources.UnloadUnusedAssets();
			if (SceneChageEnd != null)
				SceneChageEnd(name);
		}
		isChanging = false;
	}

	/// <summary>The stack after the action, or null when the action asks for nothing.</summary>
	List<string> NextStack(ACTION action, string[] args)
	{
		List<string> s = new List<string>(stack);
		switch (action)
		{
			case ACTION.ACTION_PUSH:
				s.Add(args[0]);
				break;
			case ACTION.ACTION_POP:
				if (s.Count > 0)
					s.RemoveAt(s.Count - 1);
				break;
			case ACTION.ACTION_REPLACE:
				if (s.Count > 0)
					s.RemoveAt(s.Count - 1);
				s.Add(args[0]);
				break;
			case ACTION.ACTION_POPFORNAME:
				PopDownTo(s, args[0]);
				break;
			case ACTION.ACTION_INSERT:
				PopDownTo(s, args[0]);
				s.Add(args[1]);
				break;
			default:
				return null;
		}
		return s;
	}

	/// <summary>Pops until name is on top; when name is not in the stack it becomes the only scene.</summary>
	static void PopDownTo(List<string> s, string name)
	{
		int idx = s.LastIndexOf(name);
		if (idx < 0)
		{
			s.Clear();
			s.Add(name);
		}
		else
			s.RemoveRange(idx + 1, s.Count - idx - 1);
	}
}
