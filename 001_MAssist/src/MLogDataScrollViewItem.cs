/*
 * Draws one log entry as a row in a scrolling list: a category colour strip, a level badge, a line
 * of stack method tags, the message, an optional button that opens an MInstanceWindow on the
 * logged instance, and an optional time label. Clicks on the row are detected by comparing press
 * and release positions, and they are reported through OnSelectItem. The class is Serializable and
 * marks its private layout state with SerializeField so Unity keeps that state when it serializes
 * the item.
 */
using System;
using UnityEngine;

namespace MAssist
{
    [Serializable]
    public class MLogDataScrollViewItem : IMClipingScrollViewItem
    {
        public MLogData data;

        [SerializeField]
        private Vector2 _mouseDownPosition;
        [SerializeField]
        private Rect _methodRect;

        [SerializeField]
        private Rect _overLogStackScreenRect;
        [SerializeField]
        private int _overLogStackDataIndex;
        private MLogStackData _overLogStackData;

        [SerializeField]
        private bool _isInsideScrollView;
        [SerializeField]
        private bool _isTimeView;

        public Action<MLogData> OnSelectItem;

        public Rect overLogStackScreenRect
        {
            get { return _overLogStackScreenRect; }
        }

        public MLogStackData overLogStackData
        {
            get { return _overLogStackData; }
        }
        public MLogDataScrollViewItem(MLogData data)
        {
            this.data = data;
        }

        /// <summary>
        /// The flags are stored before drawing, and the parameterless OnGUI reuses whatever flags
        /// were stored last.
        /// </summary>
        public void OnGUI(bool isInsideScrollView, bool isTimeView)
        {
            _isInsideScrollView = isInsideScrollView;
            _isTimeView = isTimeView;
            OnGUI();
        }

        public void OnGUI()
        {
            GUI.backgroundColor = MAssistSkinManager.DataBoxColor;
            GUILayout.BeginVertical(MAssistSkinManager.logViewerSkin.GetStyle("LogDataBox"));
            GUILayout.BeginHorizontal();
            // Category color
            if (Debug.logCategory != null)
                GUI.backgroundColor = Debug.logCategory.GetCategoryColor(data.category.ToString());
            // When no category source exists, the strip keeps DataBoxColor from the start of the
            // row.
            GUILayout.Box(string.Empty, GUILayout.Width(10), GUILayout.Height(30));

            // Levels other than INFO, WARNING and ERROR draw no badge. Unity-raised warnings and
            // errors get a two-line badge 30 pixels high instead of 16.
            switch (data.level)
            {
                case MLogLevel.INFO:
                    GUI.backgroundColor = MAssistSkinManager.infoColor;
                    GUILayout.Label("Info", MAssistSkinManager.LogLevelStyle, GUILayout.Width(30), GUILayout.Height(16));
                    break;
                case MLogLevel.WARNING:
                    GUI.backgroundColor = MAssistSkinManager.warnColor;
                    if (data.isUnityWarn)
                    {
                        GUILayout.Label("Code\nWarn", MAssistSkinManager.LogLevelStyle, GUILayout.Width(30), GUILayout.Height(30));
                    }
                    else
                    {
                        GUILayout.Label("Warn", MAssistSkinManager.LogLevelStyle, GUILayout.Width(30), GUILayout.Height(16));
                    }
                    break;
                case MLogLevel.ERROR:
                    GUI.backgroundColor = MAssistSkinManager.errorColor;
                    if (data.isUnityError)
                    {
                        GUILayout.Label("Code\nError", MAssistSkinManager.LogLevelStyle, GUILayout.Width(30), GUILayout.Height(30));
                    }
                    else
                    {
                        GUILayout.Label("Error", MAssistSkinManager.LogLevelStyle, GUILayout.Width(30), GUILayout.Height(16));
                    }
                    break;
            }
            GUILayout.BeginVertical();
            // The rect is kept only on Repaint, because the Layout pass does not yet return final
            // positions. The call is still made on other events so that every pass issues the same
            // layout calls, which IMGUI requires.
            if (Event.current.type == EventType.Repaint)
            {
                _methodRect = GUILayoutUtility.GetRect(50.0f, 1000.0f, 12, 12);
            }
            else
            {
                GUILayoutUtility.GetRect(50.0f, 1000.0f, 12, 12);
            }
			// A zero height means no Repaint has stored a rect yet, so the editor console is asked
			// to repaint and the method tags appear on the next pass.
			if ( _methodRect.height == 0 ) {
            	MAssistEditorHelper.isEditorConsoleNeedRepaint = true;
			}

            // The method tags are drawn in a fixed area at the rect saved from the last Repaint,
            // with the first stack entry highlighted green.
            GUILayout.BeginArea(_methodRect);
            GUILayout.BeginHorizontal(MAssistSkinManager.NoneBox, GUILayout.Width(10));
            for (int i = 0; i < data.stackDataList.Count; i++)
            {
                if (i == 0)
                {
                    GUI.backgroundColor = MAssistSkinManager.SelectedGreenColor;
                }
                else
                {
                    GUI.backgroundColor = MAssistSkinManager.darkWhiteColor;
                }
                GUILayout.Label(data.stackDataList[i].shortMethodName, MAssistSkinManager.MethodTagStyle);
            }
            GUILayout.EndHorizontal();
            GUILayout.EndArea();
            GUILayout.Label(data.message, GUILayout.Height(20));

            GUILayout.EndVertical();
            // The open button appears only when the log carries an instance, and each click
            // creates a new window.
            if (data.instance != null)
            {
                GUI.backgroundColor = MAssistSkinManager.lightstGrayColor;
                if (GUILayout.Button(MAssistSkinManager.windowOnTex, GUILayout.Height(30), GUILayout.MaxWidth(30)))
                {
                    MInstanceWindow.ShowWindow(MInstanceItem.CreateWithInstance(data.instance));
                }
            }

            if (_isTimeView)
            {
                GUI.backgroundColor = MAssistSkinManager.lightstGrayColor;
                GUILayout.Label(data.dateStr, MAssistSkinManager.NoneBoxLabel, GUILayout.Width(40));
            }
            GUILayout.EndHorizontal();

            GUILayout.EndVertical();

            // Checked after the outer EndVertical, so GetLastRect covers the whole row.
            if (checkClick())
            {
                if (OnSelectItem != null)
                {
                    OnSelectItem(data);
                }
            }
        }

        bool checkClick()
        {
            // Any MouseDown resets the stored point, so a press outside the row and a release
            // inside it measures from (0, 0) and usually fails the distance check.
            if (Event.current.type == EventType.MouseDown)
            {
                _mouseDownPosition = Vector2.zero;
            }

            if (GUILayoutUtility.GetLastRect().Contains(Event.current.mousePosition))
            {
                if (Event.current.type == EventType.MouseDown)
                {
                    _mouseDownPosition = Event.current.mousePosition;
                }
                else if (Event.current.type == EventType.MouseUp)
                {
                    // A press at (100, 40) released at (104, 43) is 5 pixels away, which is under
                    // 15 and counts as a click. A longer move counts as a drag and is ignored.
                    if (Vector2.Distance(_mouseDownPosition, Event.current.mousePosition) < 15)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
