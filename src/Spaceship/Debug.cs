namespace Spaceship
{
    /// <summary>
    /// The project's log entry point; hands each message on to Unity's console.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            UnityEngine.Debug.Log(message);
        }
    }
}
