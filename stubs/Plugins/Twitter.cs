// Stand-in for the Twitter plug-in (SPTwitter, TWResult): init, sign-in and posting succeed; posts are recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TWResult
{
	public bool IsSucceeded { get; }
	public TWResult(bool succeeded) { IsSucceeded = succeeded; }
}

public class SPTwitter : SA_Singleton<SPTwitter>
{
	/// <summary>One post: its text and its image (null for a text post).</summary>
	public class TwitterPost
	{
		public string text;
		public Texture2D image;
	}

	public event Action<TWResult> OnTwitterInitedAction;
	public event Action<TWResult> OnAuthCompleteAction;
	public event Action<TWResult> OnPostingCompleteAction;

	/// <summary>Every post made, in order.</summary>
	public readonly List<TwitterPost> Posts = new List<TwitterPost>();

	public bool IsInited { get; private set; }
	public bool IsAuthed { get; private set; }

	public void Init(string consumerKey, string consumerSecret)
	{
		IsInited = true;
		OnTwitterInitedAction?.Invoke(new TWResult(true));
	}

	public void AuthenticateUser()
	{
		IsAuthed = true;
		OnAuthCompleteAction?.Invoke(new TWResult(true));
	}

	public void Post(string text) => Post(text, null);

	/// <summary>Posts for a signed-in user; without sign-in the post fails.</summary>
	public void Post(string text, Texture2D image)
	{
		if (IsAuthed) Posts.Add(new TwitterPost { text = text, image = image });
		OnPostingCompleteAction?.Invoke(new TWResult(IsAuthed));
	}
}
