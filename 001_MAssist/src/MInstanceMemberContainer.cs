using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace MAssist
{
    /// <summary>
    /// The member list of an inspected item. Each field or property is a button that opens an
    /// MInstanceMemberInfoEditItem in place of the list; the editor writes back through setValue.
    /// </summary>
    public class MInstanceMemberContainer
    {
        public MInstanceItem item;

        private List<MemberInfo> _members;

        private MInstanceMemberInfoEditItem _editItem;

        public MInstanceMemberContainer(MInstanceItem item)
        {
            this.item = item;
            Update();
        }

        public void setValue(MemberInfo member, object value)
        {
            if (member is FieldInfo)
            {
                (member as FieldInfo).SetValue(item.currentInstance, value);
            }
            else if ((member as PropertyInfo).CanWrite)
            {
                (member as PropertyInfo).SetValue(item.currentInstance, value, null);
            }
        }

        /// <summary>
        /// Rebuilds the list from the window style: public and/or non-public members, only those the
        /// type declares itself when visibleDeclareOnly is on. Indexers are left out, as they cannot
        /// be read without an index.
        /// </summary>
        public void Update()
        {
            item.UpdateInstance();
            MInstanceWindowStyle style = item.instanceWindowStyle;
            BindingFlags flags = item.objectType == MInstanceItem.ObjectType.CLASS ? BindingFlags.Static : BindingFlags.Instance;
            if (style.visiblePublic)
            {
                flags |= BindingFlags.Public;
            }
            if (style.visiblePrivate)
            {
                flags |= BindingFlags.NonPublic;
            }
            if (style.visibleDeclareOnly)
            {
                flags |= BindingFlags.DeclaredOnly;
            }
            _members = item.instanceType.GetMembers(flags)
                .Where(m => m is FieldInfo || (m is PropertyInfo && (m as PropertyInfo).CanRead && (m as PropertyInfo).GetIndexParameters().Length == 0))
                .ToList();
        }

        public void OnGUI()
        {
            if (_editItem != null)
            {
                _editItem.OnGUI();
                return;
            }

            foreach (MemberInfo member in _members)
            {
                GUILayout.BeginHorizontal();
                GUI.backgroundColor = MAssistSkinManager.lightstGrayColor;
                if (GUILayout.Button(member.Name))
                {
                    MInstanceMemberInfoEditItem editItem = new MInstanceMemberInfoEditItem(member, this);
                    editItem.CloseAction = () => _editItem = null;
                    _editItem = editItem;
                }
                Type type = member is FieldInfo ? (member as FieldInfo).FieldType : (member as PropertyInfo).PropertyType;
                GUILayout.Label(type.Name);
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
            }
        }
    }
}
