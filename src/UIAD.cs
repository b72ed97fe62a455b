/*
 * Button handlers that forward to the ADManager instance: one opens the game list, and three call
 * showAndc with 0, 1 or 2 by difficulty.
 */
using UnityEngine;

public class UIAD : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	//ゲーム一覧
	public void showGameFeat (){
		InstanceComponent<ADManager>.Instance.showGameFeat();
	}
	//Andcの挿入
	public void showAndcEasy (){
		InstanceComponent<ADManager>.Instance.showAndc(0);
	}
	//Andcの挿入
	public void showAndcNormal (){
		InstanceComponent<ADManager>.Instance.showAndc(1);
	}
	//Andcの挿入
	public void showAndcHard (){
		InstanceComponent<ADManager>.Instance.showAndc(2);
	}
}
