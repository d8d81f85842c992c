using System.Collections.Generic;
using UnityEngine;

namespace MAssist
{
    /// <summary>Log categories and their colours, drawn as the stripe at the left of a log row.</summary>
    public class MLogCategory
    {
        public Dictionary<string, Color> colors = new Dictionary<string, Color>();

        /// <summary>A category without a colour of its own is white.</summary>
        public Color GetCategoryColor(string category)
        {
            Color color;
            return colors.TryGetValue(category, out color) ? color : Color.white;
        }
    }
}
