/*
 * Tests the Boaster sharing calls for Facebook and Twitter. Each call takes a completion callback,
 * and the tests check its answer along with the request text written to the console.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PriveLio.SocialAPI;
using UnityEngine;
using Xunit;

public class SharingTests {
	StringWriter output = new StringWriter();

	public SharingTests() {
		Console.SetOut(output);
	}

	/// <summary>
	/// Runs the share, steps three frames (0.05 s) and returns the callback's value, or null if it
	/// never answered.
	/// </summary>
	bool? Answer(Action<Action<bool>> share) {
		bool? answer = null;
		share((ok) => answer = ok);
		GameTests.Play(0.05f);
		return answer;
	}

	[Fact]
	public void SignInAnswersReady() {
		Assert.True(Answer((callback) => Boaster.FacebookReadyToPublish(callback)));
	}

	[Fact]
	public void PostSendsTheMessage() {
		Assert.True(Answer((callback) => Boaster.FacebookPost("hello", callback)));
		Assert.Contains("linkCaption=hello ", output.ToString());
	}

	[Fact]
	public void FeedNeedsAllTenKeys() {
		// Each of the ten keys maps to its upper-case name. Once one key is removed, the post
		// never answers and a KeyNotFoundException is printed.
		var keys = "toId link linkName linkCaption linkDescription picture mediaSource actionName actionLink reference".Split(' ');
		var feed = keys.ToDictionary((key) => key, (key) => key.ToUpper());
		Assert.True(Answer((callback) => Boaster.FacebookPost(feed, new Dictionary<string, string[]>(), callback)));
		Assert.Contains("mediaSource=MEDIASOURCE actionName=ACTIONNAME", output.ToString());

		feed.Remove("picture");
		Assert.Null(Answer((callback) => Boaster.FacebookPost(feed, new Dictionary<string, string[]>(), callback)));
		Assert.Contains("KeyNotFoundException", output.ToString());
	}

	[Fact]
	public void ImageUploadsNamedPngAndNoTextureAnswersFalse() {
		// The texture is uploaded under its name plus .png, and a null texture answers false.
		Assert.True(Answer((callback) => Boaster.FacebookPostImage(new Texture2D(8, 8) { name = "shot" }, "look", callback)));
		Assert.Contains("POST me/photos image=shot.png", output.ToString());
		Assert.False(Answer((callback) => Boaster.FacebookPostImage(null, "look", callback)));
	}

	[Fact]
	public void LikeAsksForThePage() {
		Assert.True(Answer((callback) => Boaster.FacebookLikePage("http://localhost/page", callback)));
		Assert.Contains("POST /me/likes object=http://localhost/page", output.ToString());
	}

	[Fact]
	public void TwitPostsAndAnEmptyTweetFails() {
		Assert.True(Answer((callback) => Boaster.Twit("hi", callback)));
		Assert.Contains("Twitter post hi", output.ToString());
		// An empty tweet answers false.
		Assert.False(Answer((callback) => Boaster.Twit("", callback)));
	}
}
