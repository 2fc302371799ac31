// A plain stand-in for the AdMob banner helper: no ads, only the height a banner takes.
using UnityEngine;

public static class AdMobHelper {
	// A banner is 50 dp high.
	public static float GetBannerHeightInPixel() {
		return 50 * Screen.dpi / 160;
	}
}
