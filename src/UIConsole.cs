/*
 * Static Log appends each message as a new line to shared text and shows it in the latest
 * instance's label; calls before Awake are dropped.
 */
using UnityEngine;

public class UIConsole : MonoBehaviour {
	public static UIConsole _this;
	public UILabel	label;

	static string text = string.Empty;

	// Use this for initialization
	void Awake ( ) {
		_this = this;
		text = string.Empty;
	}

	// Use this for initialization
	void Start () {
	}
	
	public void SetText ( string s )
	{
		label.text = s;
	}
	public static void Log ( string s )
	{
		if(_this==null)
			return;

		if(text.Length==0)
			text = s;
		else
			text += "\n" + s;
		_this.SetText(text);
	}
}
