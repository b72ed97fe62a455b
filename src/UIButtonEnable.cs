/*
 * Exposes the sibling UIButton's enabled state, fetched lazily; setting it also shows objhide
 * exactly when the button is disabled, toggling only on a change.
 */
using UnityEngine;

public class UIButtonEnable : MonoBehaviour {
	public GameObject objhide;

	UIButton	_button = null;
	UIButton button
	{
		get
		{
			if(_button==null)
				_button = GetComponent<UIButton>();
			return _button;
		}
	}
	// Is Enabled
	public bool isEnabled
	{
		get
		{
			return button==null?false:button.isEnabled;
		}
		set
		{
			button.isEnabled = value;
			Set(value);
		}
	}

	// Use this for initialization
	void Start () {
	}

	void Set (bool value) {

		if(objhide!=null && objhide.activeInHierarchy==value)
			objhide.SetActive(!value);
	}
}
