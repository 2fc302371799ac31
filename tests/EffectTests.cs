/*
 * Drives the menu built by Program.LoadGameScene frame by frame and checks two effects by object
 * state alone. Waterfall items open one after another, end up 60 apart, and fold away on a second
 * tap or when the menu is disabled. Icon bounces come one at a time, never the same icon twice in
 * a row, and a disabled icon rests at scale one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests {
	public EffectTests() {
		// Output is discarded; xUnit builds a new instance per test, so each test gets a freshly
		// built scene.
		Console.SetOut(new StringWriter());
		Program.LoadGameScene();
	}

	[Fact]
	public void WaterfallOpensOneAfterAnotherAndFoldsBack() {
		var waterFall = UnityEngine.Object.FindObjectOfType<tk2dUIWaterFall>();
		var items = waterFall.items;
		waterFall.GetComponent<tk2dUIItem>().Tap();
		GameTests.Play(0.05f);
		Assert.Equal(new[] { true, false, false }, items.Select((item) => item.activeSelf));
		GameTests.Play(0.2f);
		Assert.False(items[0].collider.enabled);
		GameTests.Play(0.1f);
		Assert.Equal(new[] { -60f, -120, -180 }, items.Select((item) => item.transform.localPosition.y));
		Assert.All(items, (item) => Assert.True(item.activeSelf && item.collider.enabled));

		waterFall.GetComponent<tk2dUIItem>().Tap();
		Assert.All(items, (item) => Assert.False(item.collider.enabled));
		GameTests.Play(0.35f);
		Assert.All(items, (item) => Assert.False(item.activeSelf));

		waterFall.GetComponent<tk2dUIItem>().Tap();
		GameTests.Play(0.2f);
		waterFall.gameObject.SetActive(false);
		Assert.All(items, (item) => Assert.False(item.activeSelf));
	}

	[Fact]
	public void ChainBouncesOneIconAtATimeAndRestsWhenDisabled() {
		var icons = Enumerable.Range(0, 3).Select((i) => GameTests.Active("Icon" + i)[0]).ToList();
		// SingleOrDefault throws when two icons are scaled at once, so every call also checks that
		// only one bounces.
		Func<GameObject> bouncing = () => icons.SingleOrDefault((icon) => !icon.transform.localScale.Equals(Vector3.one));
		var starts = new List<GameObject>();
		// Runs at least 900 frames (15 s), then on until an icon bounces, so last below is never
		// null.
		for(int i = 0; i < 900 || bouncing() == null; i++) {
			var before = bouncing();
			Engine.Frame(1 / 60f);
			if(bouncing() != null && before == null) starts.Add(bouncing());
		}
		Assert.True(starts.Count >= 3);
		// Pairs each start with the next; no pair may be the same icon.
		Assert.DoesNotContain(true, starts.Zip(starts.Skip(1), (a, b) => a == b));

		var last = bouncing();
		last.SetActive(false);
		Assert.Equal(Vector3.one, last.transform.localScale);
		Assert.Equal(0, last.transform.localPosition.y);
	}
}
