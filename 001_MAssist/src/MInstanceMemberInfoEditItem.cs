/*
 * Shows one reflected field or property of the current instance in a small edit panel, reads its
 * live value on every GUI pass, and writes a typed-in replacement back through the owning
 * container. convertValue turns the edit text into a typed value, but only for string, int, float
 * and bool members. Any other member type leaves the Change button disabled. OnGUI asks the
 * container's item to refresh its instance before reading, then keeps the edit text, the parsed
 * value and whether the value can be applied in state it inherits from the base class. Both
 * buttons end by invoking CloseAction when one is set.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace MAssist
{
    public class MInstanceMemberInfoEditItem : MInstanceMemberEditItem
    {
        /// <summary>
        /// Only FieldInfo and PropertyInfo members are handled: for any other MemberType both
        /// switches match nothing, so no value is read and convertValue returns false.
        /// </summary>
        public MemberInfo memberInfo;

        public object instance;

        /// <summary>
        /// OnGUI dereferences this without a null check, so it must be set before drawing even
        /// though the constructor defaults it to null.
        /// </summary>
        public MInstanceMemberContainer instanceMemberContainer;

        public MInstanceMemberInfoEditItem(MemberInfo info, MInstanceMemberContainer instanceMemberContainer = null)
        {
            itemType = MInstanceMemberEditItem.ItemType.MEMBER_INFO;
            memberInfo = info;
            this.instanceMemberContainer = instanceMemberContainer;
        }

        public override bool convertValue(string valueStr, out object value)
        {
            bool result = false;
            string typeName = null;
            value = null;

            // Type.ToString yields the full type name, for example "System.Int32", which is what
            // the next switch compares against. Methods, events and other member kinds leave
            // typeName null.
            switch (memberInfo.MemberType)
            {
                case MemberTypes.Field:
                    typeName = (memberInfo as FieldInfo).FieldType.ToString();
                    break;
                case MemberTypes.Property:
                    typeName = (memberInfo as PropertyInfo).PropertyType.ToString();
                    break;
            }

            // For an Int32 member, "42" gives true with a boxed 42. "4.2" gives false with a boxed
            // 0, and that 0 is never applied because the false result disables Change. Unlisted
            // types fall through with false and a null value.
            switch (typeName)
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
            GUILayout.BeginHorizontal();
            GUILayout.Label("Member Name : ");
            GUILayout.Label(memberInfo.Name);
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Member Type : ");
            GUI.backgroundColor = MAssistSkinManager.SelectedGreenColor;
            GUILayout.Label(memberInfo.MemberType.ToString(), MAssistSkinManager.LogLevelStyle, GUILayout.Height(16));
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Reflected Type : ");
            GUI.backgroundColor = MAssistSkinManager.infoColor;
            GUILayout.Label(memberInfo.ReflectedType.ToString(), MAssistSkinManager.LogLevelStyle, GUILayout.Height(16));
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            // The instance is refreshed before the read so the displayed value follows whatever
            // object the item currently points at.
            instanceMemberContainer.item.UpdateInstance();
            _currentInstance = instanceMemberContainer.item.currentInstance;

            object value = null;
            switch (memberInfo.MemberType)
            {
                case MemberTypes.Field:
                    value = (memberInfo as FieldInfo).GetValue(_currentInstance);
                    break;
                case MemberTypes.Property:
                    // Passing null as the index arguments reads a non-indexed property through its
                    // getter.
                    value = (memberInfo as PropertyInfo).GetValue(_currentInstance, null);
                    break;
            }
            if (value != null)
            {
                _currentValueStr = value.ToString();
            }
            else
            {
                _currentValueStr = string.Empty;
            }
            // The edit text is seeded from the live value only once, while it is still null, so
            // later frames don't overwrite what the user is typing.
            if (_changeValueStr == null)
            {
                _changeValueStr = _currentValueStr;
            }

            GUILayout.Label("Current Value : " + _currentValueStr);

            GUILayout.BeginHorizontal();
            GUILayout.Label("Edit Value       : ");
            string tmp = GUILayout.TextField(_changeValueStr, GUILayout.MinWidth(150));
            // Parsing runs only when the text actually changed, and the result is kept between
            // frames to decide whether Change is enabled.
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
            // Change is greyed out until the latest text parses. GUI.enabled is restored right
            // after so Cancel stays clickable.
            GUI.enabled = _isChangeable;
            if (GUILayout.Button("Change", GUILayout.Height(28)))
            {
                // The write is delegated to the container together with the member, so this item
                // never assigns through reflection itself.
                instanceMemberContainer.setValue(memberInfo, _changeValue);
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
