// A plain stand-in for 2D Toolkit's camera and UI item: what the scene sets and the scripts read.
// Nothing is drawn; a tap comes from the host.
using System;
using UnityEngine;

public class tk2dCameraResolutionOverride {
	public enum AutoScaleMode { FitWidth, FitHeight }
	public AutoScaleMode autoScaleMode;
}

public class tk2dCamera : MonoBehaviour {
	public Rect ScreenExtents, NativeScreenExtents;
	public tk2dCameraResolutionOverride CurrentResolutionOverride = new tk2dCameraResolutionOverride();
}

public class tk2dUIItem : MonoBehaviour {
	public event Action<tk2dUIItem> OnDownUIItem, OnUpUIItem;

	// The host's part: a finger that goes down and up on this item.
	public void Tap() {
		if(OnDownUIItem != null) OnDownUIItem(this);
		if(OnUpUIItem != null) OnUpUIItem(this);
	}
}
