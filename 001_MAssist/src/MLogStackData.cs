namespace MAssist
{
    /// <summary>One call-stack frame of a log entry.</summary>
    public class MLogStackData
    {
        public string shortMethodName = "";
    }
}
