/*
 * Demo screen wiring five buttons to CookieSDKManager: save or load a token, check for or launch
 * the app whose package name is typed into input, and clear the label. Each result is written to
 * showLabel.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartDemo : MonoBehaviour {
	
	public Button btn1; 
	public Button btn2; 
	public Button btn3; 
	public Button btn4; 
	public Button btn5; 
	public InputField input;
	public Text showLabel;

	void Start () {
		btn1.onClick.AddListener (OnClickSaveData);
		btn2.onClick.AddListener (OnClickLoadData);
		btn3.onClick.AddListener(OnClickCheckHad);
		btn4.onClick.AddListener(OnClickOpenGame);
		btn5.onClick.AddListener(OnClickClearTxt);
	}

	private void OnClickSaveData(){
		CookieSDKManager.Instance.SetToken (input.text);
		showLabel.text = "Save Token:"+ input.text;
	}

	private void OnClickLoadData(){
		showLabel.text = "Token: " + CookieSDKManager.Instance.GetToken();
	}

	private void OnClickCheckHad()
	{
		// Shows the bool from IsHasGame after a fixed prefix.
		showLabel.text = "游戏："+CookieSDKManager.Instance.IsHasGame(input.text);
	}

	private void OnClickOpenGame()
	{
		CookieSDKManager.Instance.StartGame(input.text);
	}

	private void OnClickClearTxt(){
		showLabel.text = string.Empty;
	}
}
