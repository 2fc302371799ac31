// A plain stand-in for the Twitter sign-in and posting plug-in: it signs in at once and prints each
// post; an empty status fails. Nothing leaves the machine.
using System;

public static class Twitter {
	public static event Action<string> loginFailedEvent;
	public static event Action<string> postFailedEvent;
	public static event Action postSucceededEvent;
	public static bool IsLoggedIn { get; private set; }

	public static void Login() {
		IsLoggedIn = true;
	}

	public static void Post(string status) {
		if(!IsLoggedIn) {
			if(loginFailedEvent != null) loginFailedEvent("not logged in");
		}else if(string.IsNullOrEmpty(status)) {
			if(postFailedEvent != null) postFailedEvent("empty status");
		}else {
			Console.WriteLine("Twitter post " + status);
			if(postSucceededEvent != null) postSucceededEvent();
		}
	}
}
