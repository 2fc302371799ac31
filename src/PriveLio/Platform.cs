namespace PriveLio
{
    /// <summary>
    /// Runs the coroutines of code that has no MonoBehaviour of its own.
    /// </summary>
    public class Platform : SingletonMonoBehaviour<Platform>
    {
        public static Platform Info
        {
            get { return Instance; }
        }

        /// <summary>
        /// Calls back only when there is a callback.
        /// </summary>
        public static void SafeCallback<T>(System.Action<T> callback, T value)
        {
            if (callback != null)
                callback(value);
        }
    }
}
