/*
 * Wraps the SPTwitter plugin behind one scene object. Awake keeps a single instance, and Start
 * subscribes to the plugin's init, auth, posting and user-data events before calling Init. Login,
 * Post, PostScreenshot and OnScreenshot each store the caller's delegate in one shared slot before
 * starting work. Each event handler logs its result and passes it to whatever delegate is stored
 * at that moment. Authentication state lives in static fields, so it is shared across instances. A
 * screenshot is captured or copied into an owned texture, which PostScreenshot without a texture
 * argument then sends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public delegate void TW_BACK_CALL(TWResult result);

public class TwitterManager : InstanceComponent<TwitterManager>
{
	private static bool IsAuthenticated;
	private static bool IsUserInfoLoaded = false;

	static public bool islogin
	{
		get{return IsAuthenticated;}
	}

	/// <summary>
	/// Only one callback is held, so a second request made before the first event arrives replaces
	/// it and the earlier caller is never told.
	/// </summary>
	TW_BACK_CALL backcall;

	Texture2D _tex;
	public Texture2D textureScreenshot
	{
		get{return _tex;}
	}

	protected override void Awake ()
	{
		// A later duplicate destroys its whole GameObject, leaving the first instance in
		// _instance.
		if (_instance == null || _instance == this) {
			_instance = this;
			base.Awake ();
		} else {
			Destroy(gameObject);
		}
	}

	void Start () {
		// twitter
		SA_Singleton<SPTwitter>.Instance.OnTwitterInitedAction     += OnTwitterInitedAction;
		SA_Singleton<SPTwitter>.Instance.OnAuthCompleteAction += OnAuthCompleteAction;
		SA_Singleton<SPTwitter>.Instance.OnPostingCompleteAction      += OnPostingCompleteAction;
		SA_Singleton<SPTwitter>.Instance.OnUserDataRequestCompleteAction   += OnUserDataRequestCompleteAction;

		// Handlers are attached before Init so its completion event can reach
		// OnTwitterInitedAction.
		SPTwitter.Instance.Init();
	}

	// auth
	bool bAuthComplete = false;
	public bool authComplete
	{
		get{return bAuthComplete;}
	}

	private void OnTwitterInitedAction(TWResult result) {
		UIConsole.Log("OnTwitterInitedAction result :" + result.data);
		if(SPTwitter.Instance.IsAuthed) {
			OnAuth();
		}
		if(backcall!=null)
			backcall(result);
	}

	private void OnAuth() {
		IsAuthenticated = true;
	}

	private void OnPostingCompleteAction(TWResult result) {
		if(result.IsSucceeded) {
			UIConsole.Log("Congrats. You just posted something to Twitter!");
		} else {
			UIConsole.Log("Oops! Posting failed. Something went wrong.");
		}
		if(backcall!=null)
			backcall(result);
	}

	private void OnUserDataRequestCompleteAction(TWResult result) {
		UIConsole.Log("OnUserDataRequestCompleteAction result :" + result.data);
		
		if(result.IsSucceeded) {

			IsUserInfoLoaded = true;
			
			SPTwitter.Instance.userInfo.LoadProfileImage();
			SPTwitter.Instance.userInfo.LoadBackgroundImage();
		} else {
			UIConsole.Log("Opps, user data load failed, something was wrong");
		}
		
		if(backcall!=null)
			backcall(result);
	}

	private void OnAuthCompleteAction(TWResult result) {

		bAuthComplete = true;

		UIConsole.Log("OnAuthCompleteAction result :" + result.data);
		
		if(result.IsSucceeded) {
			OnAuth();
		}

		if(backcall!=null)
			backcall(result);
	}


	// connect
	public void Login( TW_BACK_CALL call )
	{
		// Cleared so authComplete reads false until OnAuthCompleteAction runs for this attempt.
		bAuthComplete = false;

		UIConsole.Log("Connect ");
		backcall = call;

		// Login toggles: when already authenticated it logs out instead, and LogOut itself does
		// not call the stored callback.
		if(!IsAuthenticated) {
			SPTwitter.Instance.AuthenticateUser();
		}
		else {
			LogOut();
		}
	}

	// logout
	void LogOut() {
		UIConsole.Log("LogOut ");
		IsUserInfoLoaded = false;
		IsAuthenticated = false;
		
		SPTwitter.Instance.LogOut();
	}

	// post
	public void Post( string text, TW_BACK_CALL call  )
	{
		UIConsole.Log("PostScreenshot ");
		backcall = call;
		SPTwitter.Instance.Post(text);
	}

	public void PostScreenshot( string text, TW_BACK_CALL call  )
	{
		UIConsole.Log("PostScreenshot ");
		backcall = call;
		SPTwitter.Instance.Post(text, _tex);
	}

	public void PostScreenshot( string text, Texture2D texture, TW_BACK_CALL call  )
	{
		UIConsole.Log("PostScreenshot ");
		backcall = call;
		SPTwitter.Instance.Post(text, texture);
	}

	// screen shot
	public void OnScreenshot( TW_BACK_CALL call )
	{
		UIConsole.Log("OnScreenshot");
		backcall = call;
		StartCoroutine("coroutiineScreenshot");
	}

	IEnumerator coroutiineScreenshot()
	{
		// Screen pixels are read only after rendering finishes for this frame, so the capture
		// holds the full frame.
		yield return new WaitForEndOfFrame();
		int width  = Screen.width;
		int height = Screen.height;
		// The previous capture is destroyed before being replaced so its texture memory is
		// released.
		if(_tex!=null) Destroy(_tex);
		_tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		_tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		_tex.Apply();

		// Passes null rather than a TWResult, so callbacks used with OnScreenshot must accept a
		// null argument.
		if(backcall!=null)
			backcall(null);
	}


	// テクスチャからスクリーンショットを作成する
	public void SetTexture ( Texture2D tex )
	{
		int width  = tex.width;
		int height = tex.height;
		if(_tex!=null) Destroy(_tex);
		_tex = new Texture2D(width, height, TextureFormat.RGB24, false);

		// Copies the pixels into a new texture of the same size, so later changes to tex do not
		// alter _tex.
		_tex.SetPixels32(tex.GetPixels32());
		_tex.Apply();
	}
}
