using UnityEngine;

namespace MAssist
{
    /// <summary>
    /// Colours, styles, skin and icons of MAssist's GUI, and its scaling for the screen's density.
    /// The icons are loaded from Resources/MAssist; art that is not there loads as a blank placeholder.
    /// </summary>
    public static class MAssistSkinManager
    {
        public static Color SelectedGreenColor = new Color(0.45f, 0.85f, 0.45f);
        public static Color infoColor = new Color(0.55f, 0.75f, 1f);
        public static Color warnColor = new Color(1f, 0.85f, 0.3f);
        public static Color errorColor = new Color(1f, 0.4f, 0.4f);
        public static Color emphasisColor = new Color(1f, 0.6f, 0.2f);
        public static Color DataBoxColor = new Color(0.85f, 0.85f, 0.85f);
        public static Color brightGrayColor = new Color(0.8f, 0.8f, 0.8f);
        public static Color lightGrayColor = new Color(0.7f, 0.7f, 0.7f);
        public static Color lightstGrayColor = new Color(0.9f, 0.9f, 0.9f);
        public static Color grayColor = new Color(0.5f, 0.5f, 0.5f);
        public static Color darkWhiteColor = new Color(0.6f, 0.6f, 0.6f);

        public static GUIStyle LogLevelStyle = "LogLevel";
        public static GUIStyle NoneBox = "NoneBox";
        public static GUIStyle NoneBoxLabel = "NoneBoxLabel";
        public static GUIStyle MethodTagStyle = "MethodTag";
        public static GUIStyle ZeroMarginButton = "ZeroMarginButton";

        public static GUISkin logViewerSkin = new GUISkin { name = "MAssistSkin", customStyles = new GUIStyle[] { "LogDataBox", LogLevelStyle, NoneBox, NoneBoxLabel, MethodTagStyle, ZeroMarginButton } };

        public static Texture windowOnTex = Resources.Load<Texture>("MAssist/WindowOn");
        public static Texture publicFieldIcon = Resources.Load<Texture>("MAssist/PublicField");
        public static Texture privateFieldIcon = Resources.Load<Texture>("MAssist/PrivateField");

        private static float _scale = 1f;

        /// <summary>The GUI is laid out for 160 dpi and scaled up on denser screens.</summary>
        public static void SetDPI()
        {
            _scale = Mathf.Max(1f, Screen.dpi / 160f);
            GUI.matrix = Matrix4x4.Scale(new Vector3(_scale, _scale, 1f));
        }

        public static float ModifyedSceneWidth
        {
            get { return Screen.width / _scale; }
        }

        public static float ModifyedSceneHeight
        {
            get { return Screen.height / _scale; }
        }
    }
}
