// Stand-in for NGUI's UIButton and UILabel: a button that keeps whether it is enabled, and a label
// that keeps its text. Nothing is drawn.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
}
