namespace MAssist
{
    public static class MAssistEditorHelper
    {
        /// <summary>Set when the editor's console window should repaint once more.</summary>
        public static bool isEditorConsoleNeedRepaint;
    }
}
