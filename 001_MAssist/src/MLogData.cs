using System.Collections.Generic;

namespace MAssist
{
    /// <summary>One log entry: level, category, call stack, message, time and an optional attached object.</summary>
    public class MLogData
    {
        public MLogLevel level;

        public string category = "";

        /// <summary>A warning or error raised by the engine or the code, not logged by the program.</summary>
        public bool isUnityWarn;

        public bool isUnityError;

        public List<MLogStackData> stackDataList = new List<MLogStackData>();

        public string message = "";

        /// <summary>The object the entry is about, or null; a row with one gets a button that inspects it.</summary>
        public object instance;

        public string dateStr = "";
    }
}
