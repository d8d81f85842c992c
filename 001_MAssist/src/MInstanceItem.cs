using System;

namespace MAssist
{
    /// <summary>
    /// What an inspector window shows: an object (its instance members) or a class (its static
    /// members, with no instance), with the window's member-visibility settings.
    /// </summary>
    public class MInstanceItem
    {
        public enum ObjectType { CLASS, INSTANCE }

        public object instance;

        public Type instanceType;

        public ObjectType objectType;

        public MInstanceWindowStyle instanceWindowStyle = new MInstanceWindowStyle();

        /// <summary>The object members are read from and written to now (null for a class).</summary>
        public object currentInstance;

        public static MInstanceItem CreateWithInstance(object instance)
        {
            MInstanceItem item = new MInstanceItem();
            item.instance = instance;
            item.instanceType = instance.GetType();
            item.objectType = ObjectType.INSTANCE;
            return item;
        }

        public void UpdateInstance()
        {
            currentInstance = instance;
        }
    }
}
