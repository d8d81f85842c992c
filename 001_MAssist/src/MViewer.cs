namespace MAssist
{
    /// <summary>The log viewer; inspector windows draw at GUIDepth - 100, in front of it.</summary>
    public static class MViewer
    {
        public static int GUIDepth = -1000;
    }
}
