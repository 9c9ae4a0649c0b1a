/*
 * An in-game inspector, toggled with Left Ctrl+Left Alt+D, that draws three text panes on a canvas
 * and moves through them with the arrow keys. In hierarchy mode the panes show the level above,
 * the current level and the children of the selection. Navigation walks from the loaded scenes
 * down through root objects to nested children, and Return picks the object under the crosshair.
 * Right Shift swaps to a component mode built from nested Menu objects, where Return toggles a
 * component or the selected object. All navigation state lives on one singleton instance, which
 * the Menu classes read and redraw through, and each move that changes the view rebuilds the panes
 * from scratch.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SuperDebug
{
    public class SuperDebugger : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to wake. The nested Menu classes reach the selection, the menu
        /// cursor and the redraw through it.
        /// </summary>
        public static SuperDebugger singleton;

        /// <summary>
        /// Latch for the toggle shortcut: it is set when the debugger toggles and cleared only once
        /// D is released, so holding the keys toggles once instead of every frame.
        /// </summary>
        private bool justBeenOpenned = false;
        private bool debuggerOpen = false;

        [SerializeField]
        private Canvas canvas;
        [SerializeField]
        private Text titleBar;
        [SerializeField]
        private GameObject helpTab;
        [SerializeField]
        private GameObject hierarchyTab;

        /// <summary>
        /// The object the panes centre on; null means the scene list is the current level.
        /// </summary>
        private GameObject selection;
        /// <summary>
        /// Chooses which input handler Update runs each frame; SetHierarchyView keeps it in step
        /// with selection outside component mode.
        /// </summary>
        private HierarchyType currentView;

        [SerializeField]
        private RectTransform hierarchyLeft;
        [SerializeField]
        private RectTransform hierarchyCenter;
        [SerializeField]
        private RectTransform hierarchyRight;

        [SerializeField]
        private Font font;

        /// <summary>
        /// Scene whose root objects are listed at the root level; ChangeSelection moves it to the
        /// scene of any newly selected object.
        /// </summary>
        private Scene selectedScene;
        /// <summary>
        /// Cursor in component mode. Highlighting and Up/Down find it by reference, so it has to be
        /// one of the Menu instances currently listed.
        /// </summary>
        private Menu selectedMenu;

        private enum HierarchyType : byte
        {
            gameobjects, rootgameobjects, scenes, components
        }

        /// <summary>
        /// Only the first instance keeps running, and it starts on the scene at index 0; any later
        /// instance removes its whole GameObject.
        /// </summary>
        private void Awake()
        {
            if (singleton == null)
            {
                selectedScene = SceneManager.GetSceneAt(0);
                singleton = this;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        private void Update()
        {
            if (!justBeenOpenned)
            {
                if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.D))
                {
                    justBeenOpenned = true;
                    ToggleDebugger();
                }
            }
            else if(!Input.GetKey(KeyCode.D))
            {
                justBeenOpenned = false;
            }

            if (debuggerOpen)
            {

                // The help tab shows only while H is held; releasing H brings the hierarchy tab
                // back on the next frame.
                if (Input.GetKey(KeyCode.H))
                {
                    helpTab.SetActive(true);
                    hierarchyTab.SetActive(false);
                }
                else
                {
                    helpTab.SetActive(false);
                    hierarchyTab.SetActive(true);
                }

                RaycastHit hit;
                // The returned flag says whether hit holds a collider; it decides both what Return
                // selects and the name shown in brackets on the title bar.
                bool crosshair = Station.Player.CrosshairTarget(out hit, 40f);

                if (Input.GetKeyDown(KeyCode.Return))
                {
                    // In component mode Return acts on the cursor item; otherwise it jumps the
                    // selection to the object under the crosshair, if there is one.
                    if (currentView == HierarchyType.components)
                    {
                        selectedMenu.Invoke();
                    }
                    else if (crosshair)
                    {
                        ChangeSelection(hit.collider.gameObject);
                    }
                }

                string crosshairName;
                if (crosshair)
                {
                    crosshairName = hit.collider.gameObject.name;
                }
                else
                {
                    crosshairName = "Nothing";
                }
                string selectionName = selection != null ? selection.name : "Nothing";

                // Example: a selected Cube with nothing under the crosshair reads "Cube,
                // (Nothing)".
                titleBar.text = string.Format("{0}, ({1})", selectionName, crosshairName);

                // The handler runs before the Right Shift check below, so arrow keys pressed in
                // the same frame act on the view that was current at the start of the frame.
                switch (currentView)
                {
                    case HierarchyType.gameobjects:
                        DetectInputGameObjectHierarchy();
                        break;
                    case HierarchyType.rootgameobjects:
                        DetectInputRootGameObjectHierarchy();
                        break;
                    case HierarchyType.scenes:
                        DetectInputSceneHierarchy();
                        break;
                    case HierarchyType.components:
                        DetectInputComponentsView();
                        break;
                }

                // Leaving component mode rederives the hierarchy view from selection; entering it
                // puts the cursor back on the components menu.
                if (Input.GetKeyDown(KeyCode.RightShift))
                {
                    if (currentView == HierarchyType.components)
                    {
                        SetHierarchyView();
                    }
                    else
                    {
                        SetComponentView();
                    }
                }
            }
        }

        /// <summary>
        /// Moves the menu cursor; each move redraws through SetComponentView, which also refreshes
        /// the component listing.
        /// </summary>
        private void DetectInputComponentsView()
        {
            if(selection != null)
            {
                if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    // A SingleMono has no children, so Right on it keeps the cursor where it is.
                    Menu[] children = selectedMenu.GetChildren();
                    if (children.Length >= 1)
                    {
                        selectedMenu = children[0];
                    }
                    // This redraws even when the cursor stayed put, which refreshes the listing.
                    SetComponentView();
                }
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    // From the components menu this reaches PrimaryMenu, which is its own parent,
                    // so further Left presses stay there.
                    selectedMenu = selectedMenu.GetParent();
                    SetComponentView();
                }
                if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    // Finds the cursor's index among its siblings by reference. At index 0, or
                    // with a single sibling, the cursor stays and nothing is redrawn.
                    Menu[] siblings = selectedMenu.GetParent().GetChildren();
                    for (int i = 0; i < siblings.Length; i++)
                    {
                        if (siblings[i] == selectedMenu)
                        {
                            if(siblings.Length > 1 && i > 0)
                            {
                                selectedMenu = siblings[i - 1];
                                SetComponentView();
                            }
                            break;
                        }
                    }
                }
                if(Input.GetKeyDown(KeyCode.DownArrow))
                {
                    // Mirror of Up. Example: with three siblings and the cursor at index 2, the
                    // test i < 2 fails and nothing moves.
                    Menu[] siblings = selectedMenu.GetParent().GetChildren();
                    for (int i = 0; i < siblings.Length; i++)
                    {
                        if (siblings[i] == selectedMenu)
                        {
                            if (siblings.Length > 1 && i < siblings.Length - 1)
                            {
                                selectedMenu = siblings[i + 1];
                                SetComponentView();
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scene level: Right drops into the first root object of the selected scene, and Up/Down
        /// step through the loaded scenes in SceneManager order. Left has no effect here.
        /// </summary>
        private void DetectInputSceneHierarchy()
        {
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                GameObject[] children = selectedScene.GetRootGameObjects();
                // A scene with no root objects makes Right do nothing.
                if (children.Length >= 1)
                {
                    ChangeSelection(children[0]);
                }
            }
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                for (int i = 0; i < SceneManager.sceneCount; i++)
                {
                    if (SceneManager.GetSceneAt(i) == selectedScene)
                    {
                        if (SceneManager.sceneCount > 1 && i > 0)
                        {
                            selectedScene = SceneManager.GetSceneAt(i - 1);
                            // Selection is null at this level, so this redraws the scene list with
                            // the new scene highlighted and its root objects on the right.
                            SetHierarchyView();
                        }
                        break;
                    }
                }
            }
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                for (int i = 0; i < SceneManager.sceneCount; i++)
                {
                    if (SceneManager.GetSceneAt(i) == selectedScene)
                    {
                        if (SceneManager.sceneCount > 1 && i < SceneManager.sceneCount-1)
                        {
                            selectedScene = SceneManager.GetSceneAt(i + 1);
                            SetHierarchyView();
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Used while the selection has a parent: Left climbs to that parent, and Up/Down step
        /// among the parent's children.
        /// </summary>
        private void DetectInputGameObjectHierarchy()
        {
            if(selection != null)
            {
                if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    if (selection.transform.childCount >= 1)
                    {
                        ChangeSelection(selection.transform.GetChild(0).gameObject);
                    }
                }
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    // Climbing to a root object switches the view to rootgameobjects through
                    // ChangeSelection.
                    ChangeSelection(selection.transform.parent.gameObject);
                }
                if(Input.GetKeyDown(KeyCode.UpArrow))
                {
                    Transform parent = selection.transform.parent;
                    // Example: with siblings A, B and C and B selected, the loop stops at i = 1
                    // and Up selects A; with A selected nothing happens.
                    for(int i = 0; i < parent.childCount; i++)
                    {
                        if(parent.GetChild(i)==selection.transform)
                        {
                            if(parent.childCount>1 && i>0)
                            {
                                ChangeSelection(parent.GetChild(i - 1).gameObject);
                            }
                            break;
                        }
                    }
                }
                if(Input.GetKeyDown(KeyCode.DownArrow))
                {
                    Transform parent = selection.transform.parent;
                    for (int i = 0; i < parent.childCount; i++)
                    {
                        if (parent.GetChild(i) == selection.transform)
                        {
                            if (parent.childCount > 1 && i < parent.childCount-1)
                            {
                                ChangeSelection(parent.GetChild(i+1).gameObject);
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Root level: this works like the nested handler, except that Left returns to the scene
        /// list and siblings come from the selected scene's root objects.
        /// </summary>
        private void DetectInputRootGameObjectHierarchy()
        {
            if (selection != null)
            {
                if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    if (selection.transform.childCount >= 1)
                    {
                        ChangeSelection(selection.transform.GetChild(0).gameObject);
                    }
                }
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    // Clearing the selection is what puts the panes back at scene level. The
                    // return skips the Up/Down checks for this frame.
                    currentView = HierarchyType.scenes;
                    ChangeSelection(null);
                    return;
                }
                if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    GameObject[] children = selectedScene.GetRootGameObjects();

                    for (int i = 0; i < children.Length; i++)
                    {
                        if (children[i] == selection)
                        {
                            if (children.Length > 1 && i > 0)
                            {
                                ChangeSelection(children[i - 1]);
                            }
                            break;
                        }
                    }
                }
                if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    GameObject[] children = selectedScene.GetRootGameObjects();

                    for (int i = 0; i < children.Length; i++)
                    {
                        if (children[i] == selection)
                        {
                            if (children.Length > 1 && i < children.Length-1)
                            {
                                ChangeSelection(children[i + 1]);
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Main way to move the cursor in hierarchy mode; an unchanged target returns at once
        /// without a redraw.
        /// </summary>
        private void ChangeSelection(GameObject newSelection)
        {
            if (newSelection == selection) return;

            if(newSelection != null)
            {
                // Keeps selectedScene following the selection, so scene highlighting and root
                // listings match the object's own scene.
                selectedScene = newSelection.scene;
            }

            selection = newSelection;
            if (selection == null)
            {
                currentView = HierarchyType.scenes;
            }
            else
            {
                // Root objects have no parent transform, which is what separates the two object
                // views.
                currentView = selection.transform.parent == null ? HierarchyType.rootgameobjects : HierarchyType.gameobjects;
            }

            SetHierarchyView();
        }

        /// <summary>
        /// Rederives the view from selection and then fills the three panes. The left pane shows
        /// the level above the current one, the centre shows the current level and the right shows
        /// the children of the selection.
        /// </summary>
        private void SetHierarchyView()
        {
            if (selection != null)
            {
                if (selection.transform.parent == null)
                {
                    currentView = HierarchyType.rootgameobjects;
                }
                else
                {
                    currentView = HierarchyType.gameobjects;
                }
            }
            else
            {
                currentView = HierarchyType.scenes;
            }

            // At scene level the left pane is emptied, the centre lists the scenes and the right
            // lists the root objects of selectedScene.
            if (currentView == HierarchyType.scenes)
            {
                DestroyAllChildren(hierarchyLeft);
                SetHierarchyPaneScenes(hierarchyCenter);
                SetHierarchyPane(hierarchyRight, null);
            }
            else
            {
                if (selection == null)
                {
                    ChangeSelection(null);
                }
                else
                {
                    Transform parentObject = selection.transform.parent;

                    // Example: for a root object R the panes are the scenes, the scene's root
                    // objects and R's children. For R's child C they are the root objects with R
                    // highlighted, R's children with C highlighted, and C's children.
                    if (parentObject == null)
                    {
                        SetHierarchyPaneScenes(hierarchyLeft);
                    }
                    else
                    {
                        SetHierarchyPane(hierarchyLeft, parentObject.parent);
                    }
                    SetHierarchyPane(hierarchyCenter, parentObject);
                    SetHierarchyPane(hierarchyRight, selection.transform);
                }
            }
        }

        /// <summary>
        /// Draws component mode: the cursor's grandparent's children on the left, its siblings in
        /// the centre and its own children on the right.
        /// </summary>
        private void SetComponentView()
        {
            // Entering the mode fresh puts the cursor on the components menu, which is the only
            // child of PrimaryMenu.
            if (currentView != HierarchyType.components)
            {
                this.currentView = HierarchyType.components;
                this.selectedMenu = PrimaryMenu.primaryMenu.GetChildren()[0];
            }

            DestroyAllChildren(hierarchyLeft);
            DestroyAllChildren(hierarchyCenter);
            DestroyAllChildren(hierarchyRight);

            // PrimaryMenu is its own parent, so an equal parent and grandparent mean the cursor is
            // on the top menu level, and the left pane stays empty. For a component entry the
            // parent is the components menu and the grandparent is PrimaryMenu, so the left pane
            // lists that top level.
            if (this.selectedMenu.GetParent() != this.selectedMenu.GetParent().GetParent())
            {
                SetMenuPane(hierarchyLeft, selectedMenu.GetParent().GetParent().GetChildren());
            }
            // GetChildren on the components menu may replace selectedMenu with a rebuilt item
            // before the centre pane is drawn, so the highlight compares against the new cursor.
            SetMenuPane(hierarchyCenter, selectedMenu.GetParent().GetChildren());
            SetMenuPane(hierarchyRight, selectedMenu.GetChildren());
        }

        /// <summary>
        /// A null or empty list, such as a leaf's children, leaves the pane empty. The current menu is
        /// drawn highlighted.
        /// </summary>
        private void SetMenuPane(RectTransform pane, Menu[] children)
        {
            if (children != null)
            {
                for(int i = 0; i < children.Length; i++)
                {
                    if (children[i] == this.selectedMenu)
                    {
                        CreateText(pane, children[i].MenuItemTitle(), Color.black, Color.white);
                    }
                    else
                    {
                        CreateText(pane, children[i].MenuItemTitle());
                    }
                }
            }
        }

        /// <summary>
        /// Lists the children of parentObject, or the root objects of selectedScene when
        /// parentObject is null, into a freshly cleared pane. An entry is highlighted when it is
        /// the selection or the selection's parent, so the same method marks the selection in the
        /// centre pane and its parent in the left pane.
        /// </summary>
        private void SetHierarchyPane(RectTransform pane, Transform parentObject)
        {
            DestroyAllChildren(pane);
            GameObject child;

            if (parentObject == null)
            {
                Scene scene = this.selectedScene;
                GameObject[] children = scene.GetRootGameObjects();
                for (int i = 0; i < children.Length; i++)
                {
                    child = children[i];

                    if (child == this.selection || (selection!=null && child.transform == selection.transform.parent))
                    {
                        CreateText(pane, child.name, Color.black, Color.white);
                    }
                    else
                    {
                        CreateText(pane, child.name);
                    }
                }
            }
            else
            {
                for (int i = 0; i < parentObject.childCount; i++)
                {
                    child = parentObject.GetChild(i).gameObject;

                    if (child == this.selection || child.transform == selection.transform.parent)
                    {
                        CreateText(pane, child.name, Color.black, Color.white);
                    }
                    else
                    {
                        CreateText(pane, child.name);
                    }
                }
            }
        }

        /// <summary>
        /// Lists every loaded scene in index order, highlighting selectedScene and the selection's
        /// scene.
        /// </summary>
        private void SetHierarchyPaneScenes(RectTransform pane)
        {
            DestroyAllChildren(pane);

            Scene currentScene;

            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                currentScene = SceneManager.GetSceneAt(i);
                if (currentScene == this.selectedScene || (this.selection != null && currentScene == this.selection.scene))
                {
                    CreateText(pane, currentScene.name, Color.black, Color.white);
                }
                else
                {
                    CreateText(pane, currentScene.name);
                }
            }
        }

        /// <summary>
        /// Plain entry: white text with no background. The LayoutElement gives each row a minimum
        /// height of 16 in the parent's layout.
        /// </summary>
        private Text CreateText(Transform parent, string text)
        {
            GameObject child = new GameObject("Text");
            child.transform.SetParent(parent, false);
            LayoutElement element = child.AddComponent<LayoutElement>();
            element.minHeight = 16;

            Text textComp = child.AddComponent<Text>();
            textComp.color = Color.white;
            textComp.text = text;
            textComp.font = this.font;

            return textComp;
        }

        /// <summary>
        /// Highlighted entry: an Image in backgroundColor holds a child Text stretched over it by
        /// anchors from 0 to 1 with zero size delta and offset, so the colour fills the whole row
        /// behind the text.
        /// </summary>
        private Text CreateText(Transform parent, string text, Color fontColor, Color backgroundColor)
        {
            GameObject child = new GameObject("Selection");
            child.transform.SetParent(parent, false);
            Image image = child.AddComponent<Image>();
            image.color = backgroundColor;
            LayoutElement element = child.AddComponent<LayoutElement>();
            element.minHeight = 16;

            GameObject grandChild = new GameObject("Text");
            // Adding a RectTransform replaces the plain Transform of a new GameObject; the anchors
            // set below need it.
            RectTransform textTransform = grandChild.AddComponent<RectTransform>();
            textTransform.SetParent(child.transform, false);
            textTransform.anchorMin = Vector2.zero;
            textTransform.anchorMax = Vector2.one;
            textTransform.sizeDelta = Vector2.zero;
            textTransform.anchoredPosition = Vector2.zero;

            Text textComp = grandChild.AddComponent<Text>();
            textComp.color = fontColor;
            textComp.text = text;
            textComp.font = this.font;

            return textComp;
        }

        /// <summary>
        /// Destroy is deferred to the end of the frame, so childCount stays the same during the
        /// loop and every index still refers to an existing child.
        /// </summary>
        private void DestroyAllChildren(Transform parent)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Destroy(parent.GetChild(i).gameObject);
            }
        }

        private void ToggleDebugger()
        {
            if (debuggerOpen)
            {
                CloseDebugger();
            }
            else
            {
                OpenDebugger();
            }
        }

        public void OpenDebugger()
        {
            this.canvas.enabled = true;
            this.debuggerOpen = true;
            // The hierarchy panes are drawn on opening, so with nothing selected yet the scenes
            // list shows and takes the arrow keys.
            if (currentView != HierarchyType.components)
            {
                SetHierarchyView();
            }
        }

        /// <summary>
        /// Only hides the canvas and stops the input handling in Update; the selection, view and
        /// cursor are kept for the next opening.
        /// </summary>
        public void CloseDebugger()
        {
            this.canvas.enabled = false;
            this.debuggerOpen = false;
        }

        /// <summary>
        /// A node in the component-mode menu tree. Navigation uses only the parent and child links,
        /// and Invoke is what Return runs on the cursor.
        /// </summary>
        private abstract class Menu
        {
            public abstract string MenuItemTitle();
            public abstract void Invoke();
            public abstract Menu GetParent();
            public abstract Menu[] GetChildren();
        }
        private class PrimaryMenu : Menu
        {
            /// <summary>
            /// The single root node, created when the class is first used.
            /// </summary>
            public static PrimaryMenu primaryMenu = new PrimaryMenu();
            /// <summary>
            /// Built on first request with the single components menu, then reused.
            /// </summary>
            private static Menu[] children = null;

            public override Menu[] GetChildren()
            {
                if (children == null)
                {
                    children = new Menu[1];
                    children[0] = new MonoBehaviorComponents();
                }
                return children;
            }

            /// <summary>
            /// Returning itself marks the root; SetComponentView and the Left key rely on this
            /// instead of a null parent.
            /// </summary>
            public override Menu GetParent()
            {
                return primaryMenu;
            }

            public override void Invoke()
            {
                
            }

            public override string MenuItemTitle()
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Leaf entry for one component, or a placeholder with a null component when nothing is
        /// selected.
        /// </summary>
        private class SingleMono : Menu
        {
            public string title;
            public Component comp;
            private Menu parent;

            public SingleMono(Menu parent, string title, Component component)
            {
                this.title = title;
                this.comp = component;
                this.parent = parent;
            }

            public override Menu[] GetChildren()
            {
                return new Menu[0];
            }

            public override Menu GetParent()
            {
                return this.parent;
            }

            /// <summary>
            /// Flips the enabled state; the setter then redraws through the singleton, so the new
            /// colour shows at once.
            /// </summary>
            public override void Invoke()
            {
                this.CompEnabled = !this.CompEnabled;
            }

            /// <summary>
            /// Reads and writes enabled for the component kinds checked below. For any other
            /// component, such as a Transform, the getter reports false and the setter changes
            /// nothing, though the redraw still runs.
            /// </summary>
            public bool CompEnabled
            {
                get
                {
                    if(comp is Renderer)
                    {
                        return (comp as Renderer).enabled;
                    }
                    else if(comp is Collider)
                    {
                        return (comp as Collider).enabled;
                    }
                    else if(comp is Animation)
                    {
                        return (comp as Animation).enabled;
                    }
                    else if(comp is Animator)
                    {
                        return (comp as Animator).enabled;
                    }
                    else if(comp is AudioSource)
                    {
                        return (comp as AudioSource).enabled;
                    }
                    else if(comp is MonoBehaviour)
                    {
                        return (comp as MonoBehaviour).enabled;
                    }
                    return false;
                }
                set
                {
                    if(comp is Renderer)
                    {
                        (comp as Renderer).enabled = value;
                    }
                    else if(comp is Collider)
                    {
                        (comp as Collider).enabled = value;
                    }
                    else if(comp is Animation)
                    {
                        (comp as Animation).enabled = value;
                    }
                    else if(comp is Animator)
                    {
                        (comp as Animator).enabled = value;
                    }
                    else if(comp is AudioSource)
                    {
                        (comp as AudioSource).enabled = value;
                    }
                    else if(comp is MonoBehaviour)
                    {
                        (comp as MonoBehaviour).enabled = value;
                    }
                    singleton.SetComponentView();
                }
            }

            public override string MenuItemTitle()
            {
                // Example: an enabled AudioSource gives green brackets around its name, while a
                // Transform or the null placeholder gives red ones. The brackets are literal angle
                // characters inside rich-text colour tags.
                string color = comp != null && CompEnabled ? "green" : "red";
                return string.Format("<color=\"{1}\"><</color>{0}<color=\"{1}\">></color>", title, color);
            }
        }

        /// <summary>
        /// Second-level node that lists the components of the current selection as SingleMono
        /// entries and caches them while the component list is unchanged.
        /// </summary>
        private class MonoBehaviorComponents : Menu
        {
            private GameObject selection = null;
            /// <summary>
            /// Cached entries, reused while the component list matches.
            /// </summary>
            private SingleMono[] children = null;
            /// <summary>
            /// The component array seen on the previous call, compared against the current one.
            /// </summary>
            private Component[] behaviors = null;

            public override Menu[] GetChildren()
            {
                // The listed object, which Invoke switches.
                selection = singleton.selection;

                if(singleton.selection == null)
                {
                    // With nothing selected, a fresh placeholder is returned on each call and the
                    // cache is left as it is.
                    return new Menu[] { new SingleMono(this, "No object selected", null) };
                }

                Component[] myBehaviors = singleton.selection.GetComponents<Component>();

                // changed ends up true only when an earlier list exists and matches the new one in
                // length and element by element; the cached children are then returned as they
                // are.
                bool changed = behaviors != null;
                if (changed && selection == singleton.selection && behaviors.Length == myBehaviors.Length)
                {
                    for (int i = 0; i < myBehaviors.Length; i++)
                    {
                        if (behaviors[i] != myBehaviors[i])
                        {
                            changed = false;
                            break;
                        }
                    }
                }
                else
                {
                    changed = false;
                }

                // Rebuilding makes new SingleMono objects, so a cursor on one of the old ones is
                // moved to the new entry with the same title, or to the first entry if none
                // matches. The title comparison includes the colour markup.
                if (!changed)
                {
                    string childInQuestion = null;
                    if(singleton.selectedMenu.GetParent() == this)
                    {
                        childInQuestion = singleton.selectedMenu.MenuItemTitle();
                    }

                    children = new SingleMono[myBehaviors.Length];
                    for (int i = 0; i < myBehaviors.Length; i++)
                    {
                        children[i] = new SingleMono(this, myBehaviors[i].GetType().Name, myBehaviors[i]);
                    }

                    if (singleton.selectedMenu.GetParent() == this && childInQuestion != null)
                    {
                        bool found = false;
                        for (int i = 0; i < children.Length; i++)
                        {
                            if (children[i].MenuItemTitle() == childInQuestion)
                            {
                                singleton.selectedMenu = children[i];
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            if (children.Length >= 1)
                            {
                                singleton.selectedMenu = children[0];
                            }
                        }
                    }
                }
                // Stored after every call, so the next call compares against the latest list.
                behaviors = myBehaviors;

                return children;
            }

            public override Menu GetParent()
            {
                return PrimaryMenu.primaryMenu;
            }

            public override void Invoke()
            {
                // With nothing selected the listing is only its placeholder, and there is nothing
                // to switch.
                if (this.selection != null)
                {
                    // The new state is the opposite of activeInHierarchy, so an object that is
                    // inactive only because a parent is inactive gets SetActive(true).
                    this.selection.SetActive(!this.selection.activeInHierarchy);
                }
            }

            public override string MenuItemTitle()
            {
                return "<Components>";
            }
        }

    }
    
}
