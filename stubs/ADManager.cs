// Stand-in for the ad service's ADManager: no ad is shown; it logs which one would be.
using UnityEngine;

public class ADManager : MonoBehaviour
{
	public void showGameFeat ()
	{
		Debug.Log("ADManager: game list");
	}

	public void showAndc ( int type )
	{
		Debug.Log("ADManager: Andc ad " + type);
	}
}
