/*
 * Opens a popup by cloning its inactive prefab from Resources and handing it param and callback
 * before activation, and changes level by name.
 */
using UnityEngine;
using System;

public static class Scene {
	public static void ShowPopup(string name, object param, Action<object> callback) {
		Debug.Log("Popup " + name + " " + param);
		var popup = UnityEngine.Object.Instantiate(Resources.Load(name)) as GameObject;
		popup.GetComponent<Popup>().param = param;
		popup.GetComponent<Popup>().callback = callback;
		popup.SetActive(true);
	}

	public static void ChangeTo(string name) {
		Application.LoadLevel(name);
	}
}
