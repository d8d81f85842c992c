namespace MAssist
{
    /// <summary>MAssist's side of logging; inside namespace MAssist it stands before UnityEngine.Debug.</summary>
    public static class Debug
    {
        /// <summary>The category colours, or null when none are configured.</summary>
        public static MLogCategory logCategory;
    }
}
