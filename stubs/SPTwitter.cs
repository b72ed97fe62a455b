// Stand-in for the Twitter plug-in (SA_Singleton, SPTwitter, TWResult), a sign-in service that is
// not reached here: it signs in at once, raises its events at once and keeps the last post it took.
using System;
using UnityEngine;

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;
	public static T Instance
	{
		get
		{
			if(_instance == null)
				_instance = new GameObject(typeof(T).Name).AddComponent<T>();
			return _instance;
		}
	}
}

public class TWResult
{
	public bool IsSucceeded;
	public string data;
	public TWResult ( bool succeeded, string data ) { IsSucceeded = succeeded; this.data = data; }
}

public class TwitterUserInfo
{
	public Texture2D profile_image;
	public Texture2D profile_background;

	/// <summary>
	/// Makes a blank 48 by 48 texture at once, where the plug-in would fetch the user's picture;
	/// the background is likewise a blank screen-sized texture.
	/// </summary>
	public void LoadProfileImage () { profile_image = new Texture2D(48, 48, TextureFormat.RGB24, false); }
	public void LoadBackgroundImage () { profile_background = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false); }
}

public class SPTwitter : SA_Singleton<SPTwitter>
{
	public event Action<TWResult> OnTwitterInitedAction = delegate { };
	public event Action<TWResult> OnAuthCompleteAction = delegate { };
	public event Action<TWResult> OnPostingCompleteAction = delegate { };
	public event Action<TWResult> OnUserDataRequestCompleteAction = delegate { };

	public bool IsAuthed;
	public TwitterUserInfo userInfo = new TwitterUserInfo();
	public string postedText;
	public Texture2D postedImage;

	public void Init () { OnTwitterInitedAction(new TWResult(true, "inited")); }

	public void AuthenticateUser ()
	{
		IsAuthed = true;
		OnAuthCompleteAction(new TWResult(true, "signed in"));
		OnUserDataRequestCompleteAction(new TWResult(true, "player"));
	}

	public void LogOut () { IsAuthed = false; }

	public void Post ( string text ) { Post(text, null); }

	public void Post ( string text, Texture2D image )
	{
		if(IsAuthed)
		{
			postedText = text;
			postedImage = image;
		}
		OnPostingCompleteAction(new TWResult(IsAuthed, IsAuthed ? "posted: " + text : "not signed in"));
	}
}
