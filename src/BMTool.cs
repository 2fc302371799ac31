using UnityEngine;

public static class BMTool {
	// An orthographic camera shows 2 * orthographicSize world units over the screen's height.
	public static float ConvertPixelToWorldLength(Camera camera, float pixel) {
		return pixel * camera.orthographicSize * 2 / Screen.height;
	}
}
