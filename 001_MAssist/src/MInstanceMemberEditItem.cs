using System;

namespace MAssist
{
    /// <summary>
    /// Base of the member editors: the edit panel's state and the two steps each editor supplies,
    /// converting typed text to the member's type and drawing the panel.
    /// </summary>
    public abstract class MInstanceMemberEditItem
    {
        /// <summary>The delegate-based editor sets no type, so it keeps the first value.</summary>
        public enum ItemType { REFERENCE, MEMBER_INFO }

        public ItemType itemType;

        /// <summary>Called after Change or Cancel; the owner closes the editor in it.</summary>
        public Action CloseAction;

        protected object _currentInstance;

        protected string _currentValueStr;

        /// <summary>The edit box text; null until the first draw seeds it from the current value.</summary>
        protected string _changeValueStr;

        protected bool _isChangeable;

        protected object _changeValue;

        public abstract bool convertValue(string valueStr, out object value);

        public abstract void OnGUI();
    }
}
