using UnityEngine;
using System;

public class Popup : MonoBehaviour {
	public object param;
	public Action<object> callback;

	// The popup's buttons call this.
	public void Close(POPUP_RESULT result) {
		Destroy(gameObject);
		if(callback != null) callback(result);
	}
}
