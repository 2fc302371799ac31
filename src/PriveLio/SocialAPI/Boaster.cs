/*
 * Publishes to Facebook and Twitter from Unity, reporting each outcome as a bool to an optional
 * callback. Each public method starts a coroutine through TaskManager. The Facebook coroutines
 * first run the login routine, which sets fbInit, then reset the shared fbDone and fbCancel flags
 * and send a feed post, Graph request or photo upload. They then poll once per frame until the SDK
 * callback or a failure handler sets one of the flags. The Twitter path polls twDone and twCancel
 * the same way, and the subscribed plug-in events set those flags.
 */
using Facebook;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PriveLio.SocialAPI
{
    public static class Boaster
    {
        /// <summary>
        /// Set to true once a Facebook login is confirmed; no shown code sets it back, so later
        /// calls skip the login step.
        /// </summary>
        private static bool fbInit = false;
        /// <summary>
        /// Every Facebook coroutine resets this flag and fbDone before its request, so requests
        /// running at the same time share them.
        /// </summary>
        private static bool fbCancel;
        private static bool fbDone;
        /// <summary>
        /// Guards the one-time event subscription and login, so repeated Twit calls do not add the
        /// handlers again.
        /// </summary>
        private static bool twInit;
        private static bool twCancel;
        private static bool twDone;

        /// <summary>
        /// 페이스북 로그인을 시작하고 현재 준비 상태를 콜백으로 알려준다.
        /// </summary>
        public static void FacebookReadyToPublish(System.Action<bool> callback=null)
        {
            TaskManager.StartCoroutine(coFacebookReadyForPublish());
            // Reports fbInit as it reads right after the coroutine starts, which can be before a
            // pending login has finished.
            Platform.SafeCallback(callback, fbInit);
        }
        /// <summary>
        /// Waits for the login routine, then posts a feed entry whose only non-empty field is the
        /// message.
        /// </summary>
        public static void FacebookPost(string message, System.Action<bool> callback=null)
        {
            TaskManager.StartCoroutine(coFacebookPostMessage(message, callback));
        }
        /// <summary>
        /// The dic argument must hold all ten keys that the coroutine reads.
        /// </summary>
        public static void FacebookPost(Dictionary<string, string> dic, Dictionary<string, string[]> properties, System.Action<bool> callback = null)
        {
            TaskManager.StartCoroutine(coFacebookPostMessage(dic, properties, callback));
        }
        public static void FacebookPostImage(Texture2D img, string message, System.Action<bool> callback = null)
        {
            // A null image is reported as false at once, and no coroutine is started.
            if (img == null)
            {
                Debug.LogError("FacebookPostImage Fail : image is null");
                Platform.SafeCallback(callback, false);
                return;
            }
            TaskManager.StartCoroutine(coFacebookPostImage(message, img, callback));
        }
        public static void FacebookLikePage(string url, System.Action<bool> callback = null)
        {
            TaskManager.StartCoroutine(coFacebookLikePage(url, callback));
        }

        public static void Twit(string message, System.Action<bool> callback=null)
        {
            TaskManager.StartCoroutine(coTwit(message, callback));
        }

        /// <summary>
        /// Returns at once if already initialised; otherwise it requests the email permission and
        /// polls each frame until FB.IsLoggedIn turns true.
        /// </summary>
        private static IEnumerator coFacebookReadyForPublish()
        {
            if (fbInit)
                yield break;

            fbCancel = false;
            fbDone = false;

            if (FB.IsLoggedIn == false)
            {
                // The empty callback ignores the result; only the FB.IsLoggedIn poll below decides
                // when login has finished.
                FB.Login("email", delegate(FBResult result) { });

                while (!FB.IsLoggedIn)
                    yield return 0;

                // If a failure handler set fbCancel during the wait, fbInit stays false and
                // callers report false.
                if (fbCancel)
                {
                    yield break;
                }
            }
            fbInit = true;
        }

        private static IEnumerator coTwit(string message, System.Action<bool> callback)
        {
            // Clears the flags from any earlier post so the loop below waits only for this post's
            // outcome.
            twCancel = false;
            twDone = false;

            // Signs in once per session; the plug-in's events reach the handlers below.
            if (!twInit)
            {
                // The login-failed and post-failed events end the wait with twCancel, and the
                // post-succeeded event ends it with twDone.
                Twitter.loginFailedEvent += twitterLoginFailed;
                Twitter.postFailedEvent += twitterPostFailed;
                Twitter.postSucceededEvent += twitterPostSucceeded;
                Twitter.Login();
                twInit = true;
            }

            // The post is sent right after Login with no wait between them.
            Twitter.Post(message);

            while (twDone == false && !twCancel)
                yield return 0;

            // The callback receives twDone, so a login or post failure reports false.
            Platform.SafeCallback(callback, twDone);
        }

        private static IEnumerator coFacebookLikePage(string url, System.Action<bool> callback)
        {
            // Runs the login routine on Platform.Info and waits for it to finish before the
            // failure check below.
            yield return Platform.Info.StartCoroutine(coFacebookReadyForPublish());
            if (!fbInit)
            {
                Platform.SafeCallback(callback, fbInit);
                yield break;
            }

            fbCancel = false;
            fbDone = false;

            var api = "/me/likes";
            var httpMethod = HttpMethod.POST;
            // The SDK callback ends the wait; one that carries an error counts as a failure.
            var fbCallback = new FacebookDelegate(delegate(FBResult result)
            {
                Debug.Log(result.Text);
                fbCancel = result.Error != null;
                fbDone = !fbCancel;
            });
            Dictionary<string, string> param = new Dictionary<string, string>();
            // The Graph call posts the given url as the object parameter to /me/likes.
            param.Add("object", url);

            FB.API(api, httpMethod, fbCallback, param);

            // The wait ends when the SDK callback or a failure handler sets fbDone or fbCancel.
            // The caller receives fbDone, so a cancel reports false.
            while (fbDone == false && !fbCancel)
                yield return 0;

            Platform.SafeCallback(callback, fbDone);
        }
        private static IEnumerator coFacebookPostMessage(string message, System.Action<bool> callback)
        {
            yield return Platform.Info.StartCoroutine(coFacebookReadyForPublish());
            if (!fbInit)
            {
                Platform.SafeCallback(callback, fbInit);
                yield break;
            }

            fbCancel = false;
            fbDone = false;
            // Sends the message as the fourth positional argument, with every other text field
            // empty and no properties.
            FB.Feed(string.Empty, string.Empty, string.Empty, message, string.Empty, string.Empty, string.Empty, 
                string.Empty, string.Empty, string.Empty, null, 
                delegate(FBResult result) 
                {
                    Debug.Log(result.Text);
                    fbCancel = result.Error != null;
                    fbDone = !fbCancel;

                });

            while (fbDone == false && !fbCancel)
                yield return 0;

            Platform.SafeCallback(callback, fbDone);
        }

        private static IEnumerator coFacebookPostMessage(Dictionary<string,string> dic ,Dictionary<string,string[]> properties ,System.Action<bool> callback)
        {
            yield return Platform.Info.StartCoroutine(coFacebookReadyForPublish());
            if (!fbInit)
            {
                Platform.SafeCallback(callback, fbInit);
                yield break;
            }

            fbCancel = false;
            fbDone = false;
            // Reading dic by index throws KeyNotFoundException for any missing key, and the throw
            // happens before the request is sent and before the callback is invoked.
            FB.Feed(
                toId: dic["toId"],
                link: dic["link"],
                linkName: dic["linkName"],
                linkCaption: dic["linkCaption"],
                linkDescription: dic["linkDescription"],
                picture: dic["picture"],
                mediaSource: dic["mediaSource"],
                actionName: dic["actionName"],
                actionLink: dic["actionLink"],
                reference: dic["reference"],
                properties: properties,
                callback: delegate(FBResult result)
                {
                    Debug.Log(result.Text);
                    // An error in the result sets fbCancel and leaves fbDone false; a result
                    // without an error sets fbDone.
                    fbCancel = result.Error != null;
                    fbDone = !fbCancel;

                });

            while (fbDone == false && !fbCancel)
                yield return 0;

            Platform.SafeCallback(callback, fbDone);
        }
        private static IEnumerator coFacebookPostImage(string message, Texture2D image, System.Action<bool> callback)
        {
            yield return Platform.Info.StartCoroutine(coFacebookReadyForPublish());
            if (!fbInit)
            {
                Platform.SafeCallback(callback, fbInit);
                yield break;
            }

            fbCancel = false;
            fbDone = false;

            // Encodes the texture as PNG and names the upload after the texture, so a texture
            // named "shot" is sent as shot.png in the image field.
            byte[] bytes = image.EncodeToPNG();
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddBinaryData("image", bytes, image.name + ".png");
            wwwForm.AddField("message", message);
            // Sends the form with the image and the message as a multipart POST to me/photos.
            FB.API("me/photos", HttpMethod.POST,
                delegate(FBResult result)
                {
                    Debug.Log(result.Text);
                    fbCancel = result.Error != null;
                    fbDone = !fbCancel;

                }, wwwForm);

            // Polls each frame until the upload callback sets fbDone or fbCancel.
            while (fbDone == false && !fbCancel)
                yield return 0;

            Platform.SafeCallback(callback, fbDone);
        }


        /// <summary>
        /// Each Facebook failure handler sets fbCancel, which ends whichever Facebook wait loop is
        /// currently running.
        /// </summary>
        static void facebookLoginFailed(string error)
        {
            Debug.Log("Facebook login failed: " + error);
            fbCancel = true;
        }

        static void facebookReauthorizationFailed(string error)
        {
            Debug.Log("facebookReauthorizationFailed : " + error);
            fbCancel = true;
        }

        static void facebookDialogFailed(string error)
        {
            Debug.Log("facebookDialogFailed: " + error);
            fbCancel = true;
        }

        /// <summary>
        /// A successful composer result ends the wait with fbDone; an unsuccessful one ends it with
        /// fbCancel.
        /// </summary>
        static void facebookComposerCompleted(bool didSucceed)
        {
            Debug.Log("facebookComposerCompletedEvent did succeed: " + didSucceed);
            if (didSucceed)
                fbDone = true;
            else
                fbCancel = true;
        }

        /// <summary>
        /// Any completion through the dialog counts as success, whatever the url is.
        /// </summary>
        static void facebookDialogCompletedWithUrl(string url)
        {
            Debug.Log("facebookDialogCompletedWithUrl: " + url);
            fbDone = true;
        }
        /// <summary>
        /// Sets fbDone after logging the response, without looking at its contents.
        /// </summary>
        static void facebookGraphRequestCompleted(object json)
        {
            Debug.Log("facebookGraphRequestCompleted succeed: " + json);
            fbDone = true;
        }
        static void facebookGraphRequestFailed(string error)
        {
            Debug.Log("facebookGraphRequestFailed failed : " + error);
            fbCancel = true;
        }


        /// <summary>
        /// Sets twCancel so that coTwit stops waiting and reports false.
        /// </summary>
        static void twitterLoginFailed(string err)
        {
            Debug.Log("twitterLoginFailed : " + err);
            twCancel = true;
        }
        static void twitterPostFailed(string err)
        {
            Debug.Log("twitterPostFailed : " + err);
            twCancel = true;
        }

        /// <summary>
        /// Sets twDone without looking at the returned object.
        /// </summary>
        static void twitterRequestSucceeded(object obj)
        {
            twDone = true;
        }
        static void twitterPostSucceeded()
        {
            twDone = true;
        }

        /// <summary>
        /// A successful sheet result ends the wait with twDone; an unsuccessful one ends it with
        /// twCancel.
        /// </summary>
        static void twitterSheetCompleted(bool success)
        {
            if (success)
                twDone = true;
            else
                twCancel = true;
        }
    }
}
