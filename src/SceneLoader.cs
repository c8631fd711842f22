/*
 * Loads the menu, manager and game scenes additively, one after another, at startup, then hides
 * the menu's loading label and reapplies the current language. The loader's own camera is switched
 * off once the menu scene has loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneLoader : MonoBehaviour {

	public Camera sceneLoaderCamera;

	IEnumerator Start () {
		AsyncOperation oper=Application.LoadLevelAdditiveAsync("SimpleMenu");
		// Each load is awaited before the next starts, so the scenes always arrive in this order.
		yield return oper;
		if(sceneLoaderCamera){
			sceneLoaderCamera.enabled=false;
		}else{
			Debug.LogWarning("Scene loader camera is not linked");
		}

		oper=Application.LoadLevelAdditiveAsync("Managers");
		yield return oper;
		oper=Application.LoadLevelAdditiveAsync("GameScene");
		yield return oper;

		MenuManager.singleton.loadingLabel.SetActiveRecursively(false);

		if(Application.isEditor){
			CheckAllFields();
		}

		LanguageManager.SetLanguage(LanguageManager.GetLanguage(), true);
	}

	private void CheckAllFields(){
		Dictionary<Object, string> specialLinkedObjects=new Dictionary<Object, string>();
		// The closestTrooper field of TrooperManager is passed as a special case to the link
		// check.
		specialLinkedObjects.Add(TrooperManager.singleton, "closestTrooper");

		
		Object[] objects=FindObjectsOfType(typeof(MonoBehaviour));
		foreach(Object component in objects){
			Tools.CheckLinkVariables(component, true, specialLinkedObjects);
		}

	}
}
