/*
 * Offers the same edit panel as the reflection-based item, but reads and writes through a getter
 * and a setter delegate supplied by the caller. Every access goes through the Value property,
 * which turns any exception from either delegate into a sticky missing state. From then on OnGUI
 * only draws a "Missing Object" box. Parsing is keyed on typeof(T), so only string, int, float and
 * bool can be changed.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace MAssist
{
    public class MInstanceMemberRefEditItem<T> : MInstanceMemberEditItem
    {
        /// <summary>
        /// An exception thrown by either delegate is caught in Value and marks the item as missing
        /// instead of escaping from OnGUI.
        /// </summary>
        private Func<T> _get;

        private Action<T> _set;

        private Type _genericType;

        private string _genericTypeStr;

        private string _name;

        /// <summary>
        /// This is set only in the Value catch blocks and nothing here clears it, so a single
        /// failed get or set hides the editor for the rest of this item's life.
        /// </summary>
        private bool _isMissing;

        public T Value
        {
            // When the getter throws, the caller receives default(T), for example 0 for int or
            // null for a class.
            get
            {
                try
                {
                    return _get();
                }
                catch (Exception)
                {
                    _isMissing = true;
                }
                return default(T);
            }
            set
            {
                try
                {
                    _set(value);
                }
                catch (Exception)
                {
                    _isMissing = true;
                }
            }
        }

        public MInstanceMemberRefEditItem(Func<T> get, Action<T> set, string name = "")
        {
            _get = get;
            _set = set;
            _name = name;
            _genericType = typeof(T);
            // The type name is cached once, for example "System.Int32" when T is int, and is
            // reused by convertValue and the Member Type label.
            _genericTypeStr = _genericType.ToString();
        }

        public override bool convertValue(string valueStr, out object value)
        {
            bool result = false;
            value = null;

            // With T as bool, "True" parses to true and can be applied, while "yes" returns false
            // and keeps Change disabled. For any other T the result is always false.
            switch (_genericTypeStr)
            {
                case "System.String":
                    value = valueStr;
                    result = true;
                    break;
                case "System.Int32":
                    int n;
                    result = int.TryParse(valueStr, out n);
                    value = n;
                    break;
                case "System.Single":
                    float f;
                    result = float.TryParse(valueStr, out f);
                    value = f;
                    break;
                case "System.Boolean":
                    bool b;
                    result = bool.TryParse(valueStr, out b);
                    value = b;
                    break;
            }
            return result;
        }

        public override void OnGUI()
        {
            // This returns before any layout call, so a missing item draws nothing except the box.
            if (_isMissing)
            {
                GUILayout.Box("<color=orange>Missing Object</color>", MAssistSkinManager.NoneBox);
                return;
            }

            GUILayout.BeginHorizontal();
            GUILayout.Label("Member Name : ");
            GUILayout.Label(_name);
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Member Type : ");
            GUI.backgroundColor = MAssistSkinManager.SelectedGreenColor;
            GUILayout.Label(_genericTypeStr, MAssistSkinManager.LogLevelStyle, GUILayout.Height(16));
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();


            // This reads through Value, so an exception here is turned into the missing state.
            T value = Value;
            // For value types this is always non-null. A null reference shows as an empty string.
            if (value != null)
            {
                _currentValueStr = value.ToString();
            }
            else
            {
                _currentValueStr = string.Empty;
            }
            if (_changeValueStr == null)
            {
                _changeValueStr = _currentValueStr;
            }

            GUILayout.Label("Current Value : " + _currentValueStr);

            GUILayout.BeginHorizontal();
            GUILayout.Label("Edit Value       : ");
            string tmp = GUILayout.TextField(_changeValueStr, GUILayout.MinWidth(150));
            if (tmp != _changeValueStr)
            {
                _isChangeable = convertValue(tmp, out _changeValue);
                _changeValueStr = tmp;
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            GUI.backgroundColor = MAssistSkinManager.lightstGrayColor;
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            GUI.enabled = _isChangeable;
            if (GUILayout.Button("Change", GUILayout.Height(28)))
            {
                // The boxed value from convertValue already has T's exact type for every supported
                // case, so the unboxing cast matches. If the setter throws, the item is marked
                // missing and CloseAction still runs.
                Value = (T)_changeValue;
                if (CloseAction != null)
                {
                    CloseAction();
                }
            }
            GUI.enabled = true;
            if (GUILayout.Button("Cancel", GUILayout.Height(28)))
            {
                if (CloseAction != null)
                {
                    CloseAction();
                }
            }
            GUILayout.EndHorizontal();
        }
    }
}
