// A plain stand-in for the Facebook SDK: it signs in at once, prints each request and calls back
// at once with a Text made from what was sent. Nothing leaves the machine.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook {
	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod { GET, POST }

	public class FBResult {
		public string Text;
		public string Error;
	}

	public static class FB {
		public static bool IsLoggedIn { get; private set; }

		public static void Login(string scope, FacebookDelegate callback) {
			IsLoggedIn = true;
			Send("login " + scope, callback);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData) {
			Send(method + " " + query + " " + string.Join(" ", formData.Select(p => p.Key + "=" + p.Value)), callback);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate callback, WWWForm formData) {
			Send(method + " " + query + " " + formData, callback);
		}

		public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource,
			string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback) {
			// The properties argument is dropped here, while the SDK's Feed hands it on to the
			// feed dialog.
			Send(string.Format("feed toId={0} link={1} linkName={2} linkCaption={3} linkDescription={4} picture={5} mediaSource={6} actionName={7} actionLink={8} reference={9}",
				toId, link, linkName, linkCaption, linkDescription, picture, mediaSource, actionName, actionLink, reference), callback);
		}

		static void Send(string request, FacebookDelegate callback) {
			Console.WriteLine("Facebook " + request);
			callback(new FBResult { Text = "sent: " + request });
		}
	}
}
