/*
 * Hosts a full-screen IMGUI panel that inspects one MInstanceItem. ShowWindow creates a
 * scene-persistent GameObject for it, and InitData caches the item's instance, its window style, a
 * member container built from the item, and a title. Each frame, Update forwards to the container.
 * OnGUI draws the title bar, toggles bound straight to the style, and the container's member list
 * inside a scroll view, which can also be scrolled by dragging. The window destroys its own
 * GameObject when X is pressed or when it has no item.
 */
using System;
using UnityEngine;

namespace MAssist
{
    public class MInstanceWindow : MonoBehaviour
    {
        private MInstanceItem _instanceItem;

        private object _instance;

        private string _title;

        /// <summary>
        /// This holds the item's own style object rather than a copy, so the toggles in the header
        /// change the item's style directly.
        /// </summary>
        private MInstanceWindowStyle _windowStyle;

        private MInstanceMemberContainer _memberContainer;

        private Vector2 _scrollPosition = Vector2.zero;
        private Vector2 _deltaDrag = Vector2.zero;

        private bool _isDrag;

        public MInstanceItem instanceItem
        {
            get { return _instanceItem; }
            // The setter calls Copy on the style currently held, passing the new item's style, and
            // then switches to the new item's style object. It needs InitData to have run first,
            // and it leaves the cached instance, title and member container as they were.
            set
            {
                _instanceItem = value;
                _windowStyle.Copy(_instanceItem.instanceWindowStyle);
                _windowStyle = _instanceItem.instanceWindowStyle;
            }
        }

        public bool isDrag
        {
            get
            {
                return _isDrag;
            }
        }

        /// <summary>
        /// DontDestroyOnLoad keeps the window alive across scene loads, so it stays until it is
        /// closed or its item becomes null.
        /// </summary>
        public static MInstanceWindow ShowWindow(MInstanceItem instanceItem)
        {
            GameObject go = new GameObject("[MAssist InstanceWindow]");
            DontDestroyOnLoad(go);
            MInstanceWindow window = go.AddComponent<MInstanceWindow>();
            window.InitData(instanceItem);
            return window;
        }

        private void InitData(MInstanceItem instanceItem)
        {
            _instanceItem = instanceItem;
            _instance = _instanceItem.instance;
            _windowStyle = instanceItem.instanceWindowStyle;
            _memberContainer = new MInstanceMemberContainer(instanceItem);

            // UnityEngine.Object's bool conversion is false for a destroyed object, and a
            // non-Unity instance casts to null. Only live Unity objects get their name in orange
            // ahead of the type name.
            if (_instance as UnityEngine.Object)
            {
                _title = "<color=orange>[ " + (_instance as UnityEngine.Object).name + " ]</color> " + _instanceItem.instanceType.ToString();
            }
            else
            {
                _title = _instanceItem.instanceType.ToString();
            }
        }

        /// <summary>
        /// The container is updated once per frame here, while OnGUI may run several times per
        /// frame, once for each event.
        /// </summary>
        void Update()
        {
            _memberContainer.Update();
        }

        void OnGUI()
        {
            if (_instanceItem == null)
            {
                Destroy(gameObject);
                return;
            }

            // A lower GUI.depth draws in front, so the window sits 100 levels above MViewer's GUI.
            GUI.depth = MViewer.GUIDepth - 100;

            MAssistSkinManager.SetDPI();

            GUI.skin = MAssistSkinManager.logViewerSkin;
            GUI.backgroundColor = MAssistSkinManager.brightGrayColor;
            // The area is inset by 5 pixels on each side, which is why 10 is taken from the scaled
            // screen width and height.
            GUILayout.BeginArea(new Rect(5,
                                         5,
                                         MAssistSkinManager.ModifyedSceneWidth - 10,
                                         MAssistSkinManager.ModifyedSceneHeight - 10),
                                new GUIContent(string.Empty), "Box");
            windowFuction(1100);

            GUILayout.EndArea();
            // Mouse events are consumed after drawing so GUI behind this full-screen window does
            // not react to clicks made on it.
            if (Event.current.isMouse)
            {
                Event.current.Use();
            }
        }


        void windowFuction(int id)
        {
            GUI.skin = MAssistSkinManager.logViewerSkin;
            GUI.backgroundColor = MAssistSkinManager.lightGrayColor;
            GUILayout.BeginVertical("Box", GUILayout.Height(40));

            GUI.backgroundColor = MAssistSkinManager.grayColor;
            GUILayout.BeginHorizontal("Box");
            if (_instanceItem.objectType == MInstanceItem.ObjectType.CLASS)
            {
                GUI.backgroundColor = MAssistSkinManager.emphasisColor;
                GUILayout.Label("static", MAssistSkinManager.LogLevelStyle, GUILayout.Width(35), GUILayout.Height(18));
                GUI.backgroundColor = MAssistSkinManager.grayColor;
            }
            GUILayout.Box(_title, GUILayout.ExpandWidth(true), GUILayout.Height(22));
            GUI.backgroundColor = MAssistSkinManager.lightstGrayColor;
            if (GUILayout.Button("X", GUILayout.Width(30), GUILayout.Height(28)))
            {
                Destroy(gameObject);
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            GUI.backgroundColor = MAssistSkinManager.lightstGrayColor;
            // The toggles have no visible on state of their own, so the icon is drawn white when
            // enabled and dimmed when disabled.
            GUI.contentColor = _windowStyle.visiblePublic ? Color.white : MAssistSkinManager.darkWhiteColor;
            _windowStyle.visiblePublic = GUILayout.Toggle(_windowStyle.visiblePublic,
                                                          MAssistSkinManager.publicFieldIcon,
                                                            MAssistSkinManager.ZeroMarginButton,
                                                            GUILayout.Width(25),
                                                            GUILayout.Height(20));
            GUILayout.Space(1);
            GUI.contentColor = _windowStyle.visiblePrivate ? Color.white : MAssistSkinManager.darkWhiteColor;
            _windowStyle.visiblePrivate = GUILayout.Toggle(_windowStyle.visiblePrivate,
                                                           MAssistSkinManager.privateFieldIcon,
                                                            MAssistSkinManager.ZeroMarginButton,
                                                            GUILayout.Width(25),
                                                            GUILayout.Height(20));
            GUILayout.Space(1);
            GUI.contentColor = _windowStyle.visibleDeclareOnly ? Color.white : MAssistSkinManager.darkWhiteColor;
            _windowStyle.visibleDeclareOnly = GUILayout.Toggle(_windowStyle.visibleDeclareOnly,
                                                               "D",
                                                            MAssistSkinManager.ZeroMarginButton,
                                                            GUILayout.Width(25),
                                                            GUILayout.Height(20));
            GUI.contentColor = Color.white;
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();

            _scrollPosition = GUILayout.BeginScrollView(_scrollPosition);

            _memberContainer.OnGUI();

            GUILayout.EndScrollView();

            // This runs right after EndScrollView, so GetLastRect in checkDrag returns the scroll
            // view's rectangle.
            checkDrag();
        }

        void checkDrag()
        {
            // A MouseUp anywhere ends a drag, even outside the scroll view.
            if (Event.current.type == EventType.MouseUp)
            {
                _isDrag = false;
            }

            if (GUILayoutUtility.GetLastRect().Contains(Event.current.mousePosition))
            {
                if (Event.current.type == EventType.MouseDown)
                {
                    _deltaDrag = Vector2.zero;
                }
                else if (Event.current.type == EventType.MouseDrag)
                {
                    // The horizontal offset moves against the drag delta and the vertical offset
                    // moves with it. Both are only clamped at zero here.
                    _scrollPosition.x -= Event.current.delta.x;
                    _scrollPosition.y += Event.current.delta.y;
                    if (_scrollPosition.x < 0)
                    {
                        _scrollPosition.x = 0;
                    }
                    if (_scrollPosition.y < 0)
                    {
                        _scrollPosition.y = 0;
                    }

                    _deltaDrag += Event.current.delta;
                    // Deltas accumulate from the last MouseDown. Two moves of (6, 0) give a
                    // magnitude of 12, which exceeds 10, so isDrag becomes true and other code can
                    // tell a drag from a tap.
                    if (_deltaDrag.magnitude > 10)
                    {
                        _isDrag = true;
                    }
                }
            }
        }
    }
}
