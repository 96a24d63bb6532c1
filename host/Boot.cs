// The engine's part of a start: settings, the scene loader (scene name -> its root script), the objects a scene or prefab
// would hold in the inspector's fields, and a report of what the game shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using JalbeRix;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    public static class Boot
    {
        // The root script of each scene that has one; any other scene (Lobby, the stages) loads as an empty root object
        // that the code fills (UIMng.LoadLobby, StageMng.LoadStageAfter).
        public static readonly Dictionary<string, Type> SceneRoots = new Dictionary<string, Type>
        {
            { SceneChanger.Scene_Number.Intro.ToString(), typeof(Intro) },
            { SceneChanger.Scene_Number.Login.ToString(), typeof(Login) },
            { SceneChanger.Scene_Number.Patch.ToString(), typeof(Patch) },
        };

        // Array fields that the scene fills with more than the inspector's empty default: the terms panel has one toggle for
        // the terms of games and one for the terms of privacy; the patch screen has a version label, a state label and a bar.
        public static readonly Dictionary<string, int> ArraySizes = new Dictionary<string, int>
        {
            { "EndUserLicense.m_License", 2 },
            { "Patch.m_LabelVersion", 1 },
            { "Patch.m_LableState", 1 },
            { "Patch.m_Progress", 1 },
            // A negative size: that many empty slots that the code fills (the lobby's avatar, its two monsters and the
            // previews of UILobbyCharacter.CAMERA_POSITION).
            { "UILobbyCharacter.characters", -8 },
            // The result screen's three character panels (avatar and two monsters).
            { "UIAdventureResult.character_info", 3 },
            // The shop's eight tabs (a table and a toggle each, table i filled from shop group i + 1; UISliderPopup opens
            // tabs 0 to 7) and the first of its money toggles, which Awake switches on.
            { "UIShop.tables", 8 },
            { "UIShop.toggles", 8 },
            { "UIShop.ui_money_toggles", 1 },
            // A shop row's price sprites, one per price type it shows (cash, gold, social, jewel, VIP point, recompose point).
            { "UIShopItem.itemValueType", 6 },
            // The monster book: its two popups, a row's three buttons, a popup's nine items and two state labels, an item's
            // nine infos, and an info's five skills with their commands.
            { "UIMonsterBook.ui_book_popups", 2 },
            { "UIBookInfo.obj_btn", 3 },
            { "UIBookPopup.ui_book_items", 9 },
            { "UIBookPopup.txt_states", 2 },
            { "UIBookItem.ui_book_item_infos", 9 },
            { "UIBookSelectItemInfo.icon_skills", 5 },
            { "UIBookSelectItemInfo.txt_skill_command", 5 },
            // An event quest row's three button states.
            { "UIEventInfo.btn_state", 3 },
            // Smelting: four materials and four skill slots (shown to the recipe's slot count), and the reel of the recipe's
            // twenty-five skill options.
            { "UIItemMake.ui_material_items_icon", 4 },
            { "UIItemMake.txt_material_items_count", 4 },
            { "UIItemMake.ui_items_skill", 4 },
            { "UIItemMake.ui_items_skill_block", 4 },
            { "UIItemMake.ui_items_random_skill", 25 },
        };

        // A screen's toggle tabs and how many toggles each holds, the first saved checked: the monster book's two books and
        // the categories of each.
        public static readonly Dictionary<string, int> ToggleTabs = new Dictionary<string, int>
        {
            { "UIMonsterBook.ui_toggle_tab", 2 },
            { "UIMonsterBook.ui_monster_toggle_tab", 1 },
            { "UIMonsterBook.ui_item_toggle_tab", 1 },
        };

        // A screen's lists (UIReuseTable) and the rows each holds: the row's script (on a UIReuseItem) and how many (the monster
        // book's sets, an event page's quests).
        public static readonly Dictionary<string, KeyValuePair<Type, int>> Rows = new Dictionary<string, KeyValuePair<Type, int>>
        {
            { "UIMonsterBook.ui_monster_table", new KeyValuePair<Type, int>(typeof(UIBookInfo), 4) },
            { "UIMonsterBook.ui_item_table", new KeyValuePair<Type, int>(typeof(UIBookInfo), 4) },
            { "UIEvent.ui_reuse_table", new KeyValuePair<Type, int>(typeof(UIEventInfo), 3) },
        };

        const int MaxDepth = 4;
        const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_Game = typeof(UIMng).Assembly;

        static GameObject s_SceneRoot;
        static readonly Dictionary<Component, bool> s_Screens = new Dictionary<Component, bool>();
        static readonly Dictionary<UILabel, string> s_Labels = new Dictionary<UILabel, string>();
        static int s_ErrorsSeen;
        static string s_SocketState;

        // The start-up CDN host that the code fixes; mapped to cdn ("addr:port"), else to the environment's mapping, else to
        // the server stand-in's default control/CDN port on this machine.
        public static string CdnHost
        {
            get
            {
                FieldInfo f = typeof(StartupServices).GetField("StartupUrl", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                return new Uri((string)f.GetValue(null)).Host;
            }
        }

        public static void Setup(string dataDir, string cdn = null)
        {
            Engine.PersistentDataPath = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(Engine.PersistentDataPath);
            Engine.ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (cdn != null || !Engine.HostMap.ContainsKey(CdnHost))
                Engine.HostMap[CdnHost] = cdn ?? "127.0.0.1:" + common.YG2_CONTORL_PORT;
            Engine.Reset();
            Engine.SceneLoader = name => LoadScene(name);
            UIMng.OnScreenCreated = OnScreenCreated;
            s_SceneRoot = null;
            s_Screens.Clear();
            s_Labels.Clear();
            s_ErrorsSeen = 0;
            s_SocketState = null;
        }

        // The first scene, loaded at the end of the next frame as Unity loads it.
        public static void Start()
        {
            Application.LoadLevel(SceneChanger.Scene_Number.Intro.ToString());
        }

        public static GameObject LoadScene(string name)
        {
            Engine.Show("scene", name);
            s_Labels.Clear();
            var root = new GameObject(name);
            Type type;
            if (SceneRoots.TryGetValue(name, out type))
            {
                root.SetActive(false);
                Component script = root.AddComponent(type);
                FillInspectorFields(root, script);
                Intro intro = script as Intro;
                if (intro != null && intro.m_JalberixLogo != null)
                    intro.m_JalberixLogo.AddComponent<LogoAnimation>().Receiver = intro;
                root.SetActive(true);
            }
            else if (IsStageScene(name))
                StageCamera(root);
            s_SceneRoot = root;
            return root;
        }

        // The intro logo's animation: it plays when the logo shows, and the event on its last frame calls the scene's
        // OnJalberixFinish.
        sealed class LogoAnimation : MonoBehaviour
        {
            public const float Length = 2f;
            public Intro Receiver;

            System.Collections.IEnumerator Start()
            {
                yield return new WaitForSeconds(Length);
                if (Receiver != null)
                    Receiver.SendMessage("OnJalberixFinish");
            }
        }

        static bool IsStageScene(string name)
        {
            foreach (_TABLE_STAGE row in TableManager.Inst.m_TABLE_STAGE.All())
                if (row.szScene == name)
                    return true;
            return false;
        }

        // A stage scene holds the battle camera rig: the main camera with its CameraVariable and CameraControl.
        static void StageCamera(GameObject root)
        {
            var go = new GameObject("Main Camera");
            go.transform.parent = root.transform;
            go.tag = "MainCamera";
            go.SetActive(false);
            go.AddComponent<Camera>();
            go.AddComponent<CameraVariable>();
            FillInspectorFields(root, go.AddComponent<CameraControl>());
            go.SetActive(true);
        }

        static void OnScreenCreated(GameObject go, Component comp)
        {
            FillInspectorFields(go, comp);
            Lists(comp);
            if (!(comp is Transform))
                s_Screens[comp] = false;
        }

        // A screen's toggle tabs and lists as ToggleTabs and Rows say; a row's fields name objects inside it or its screen.
        static void Lists(Component screen)
        {
            foreach (FieldInfo f in screen.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                string key = screen.GetType().Name + "." + f.Name;
                int count;
                KeyValuePair<Type, int> row;
                UIToggleTab tab = f.GetValue(screen) as UIToggleTab;
                if (tab != null && tab.ui_toggle.Length == 0 && ToggleTabs.TryGetValue(key, out count))
                {
                    tab.ui_toggle = new UIToggle[count];
                    for (int i = 0; i < count; i++)
                    {
                        tab.ui_toggle[i] = (UIToggle)Widget(null, tab.gameObject, "ui_toggle[" + i + "]", typeof(UIToggle), 1);
                        tab.ui_toggle[i].startsActive = i == 0;
                    }
                }
                UIReuseTable table = f.GetValue(screen) as UIReuseTable;
                if (table != null && table.transform.childCount == 0 && Rows.TryGetValue(key, out row))
                {
                    for (int i = 0; i < row.Value; i++)
                    {
                        GameObject go = Child(table.gameObject, row.Key.Name + "[" + i + "]");
                        go.AddComponent<UIReuseItem>();
                        Fill(go, go, go.AddComponent(row.Key), 1);
                        go.SetActive(true);
                    }
                }
            }
        }

        // Gives each field that the inspector would fill and that is still unset what a saved scene or prefab holds: an
        // object field a blank object of its type on a child named after the field (a panel that the code shows later starts
        // hidden), a string "", an array or list an empty one, a serializable class a new instance. A field names the same
        // object as another field of that name under root, or the owner's own ancestor of that type; a GameObject field
        // named m_X holds the game's script X when there is one. The other scripts on the object (RequireComponent) are filled too.
        public static void FillInspectorFields(GameObject root, Component comp)
        {
            Fill(root, comp.gameObject, comp, 0);
            foreach (Component other in comp.GetComponents<Component>())
                if (other != comp)
                    Fill(root, comp.gameObject, other, 0);
        }

        static void Fill(GameObject root, GameObject owner, object target, int depth)
        {
            for (Type t = target.GetType(); t != null && t.Assembly == s_Game; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        continue;
                    if (f.GetValue(target) != null)
                        continue;
                    bool objects = depth < MaxDepth && !f.IsDefined(typeof(HideInInspector), false);
                    object value = Blank(root, owner, f.Name, f.FieldType, depth, objects, t.Name + "." + f.Name);
                    if (value != null)
                        f.SetValue(target, value);
                }
            }
        }

        static object Blank(GameObject root, GameObject owner, string name, Type type, int depth, bool objects, string key)
        {
            if (type == typeof(string))
                return "";
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                if (type.GetArrayRank() != 1 || !Serializable(element))
                    return null;
                int count;
                if (!ArraySizes.TryGetValue(key, out count))
                    count = 0;
                Array array = Array.CreateInstance(element, Math.Abs(count));
                // A slot that holds a component is a row of its own (a panel, a cell): its fields name objects inside it.
                for (int i = 0; i < count; i++)
                    array.SetValue(typeof(Component).IsAssignableFrom(element) ? Widget(null, owner, name + "[" + i + "]", element, depth) : Blank(root, owner, name + "[" + i + "]", element, depth, objects, null), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(type.GetGenericArguments()[0]) ? Activator.CreateInstance(type) : null;
            if (type == typeof(GameObject))
                return objects ? Named(root, name, null) ?? Panel(root, owner, name, depth) : null;
            if (typeof(Component).IsAssignableFrom(type))
                return objects ? Named(root, name, type) ?? Ancestor(owner, type) ?? Widget(root, owner, name, type, depth) : null;
            if (typeof(Object).IsAssignableFrom(type))
                return objects ? Asset(name, type) : null;
            if (depth < MaxDepth && !type.IsValueType && type.Assembly == s_Game && Serializable(type) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object value = Activator.CreateInstance(type);
                Fill(root, owner, value, depth + 1);
                return value;
            }
            return null;
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray || t.IsGenericType || t.IsInterface || t.IsAbstract && !typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t))
                return false;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        static object Named(GameObject root, string name, Type type)
        {
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
            {
                if (t.name != name)
                    continue;
                if (type == null)
                    return t.gameObject;
                Component c = t.GetComponent(type);
                if (c != null)
                    return c;
            }
            return null;
        }

        static object Ancestor(GameObject owner, Type type)
        {
            if (type.Assembly != s_Game)
                return null;
            for (Transform t = owner.transform; t != null; t = t.parent)
            {
                Component c = t.GetComponent(type);
                if (c != null)
                    return c;
            }
            return null;
        }

        static GameObject Child(GameObject owner, string name)
        {
            var go = new GameObject(name);
            go.transform.parent = owner.transform;
            go.SetActive(false);
            return go;
        }

        static GameObject Panel(GameObject root, GameObject owner, string name, int depth)
        {
            GameObject go = Child(owner, name);
            Type script = name.StartsWith("m_") ? s_Game.GetType(name.Substring(2)) : null;
            if (script != null && typeof(Component).IsAssignableFrom(script) && !script.IsAbstract)
                Fill(root, go, go.AddComponent(script), depth + 1);
            return go;
        }

        static object Widget(GameObject root, GameObject owner, string name, Type type, int depth)
        {
            if (type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
                return null;
            GameObject go = Child(owner, name);
            Component c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
            Fill(root ?? go, go, c, depth + 1);
            go.SetActive(true);
            return c;
        }

        static object Asset(string name, Type type)
        {
            if (type.IsAbstract)
                return null;
            try
            {
                Object asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                return asset;
            }
            catch (Exception)
            {
                return null;
            }
        }

        // Prints what the last frames brought: exceptions, each screen as it comes up (with its texts), the scene's own texts
        // as they change, and the connection's state.
        public static void Report()
        {
            lock (Engine.Errors)
            {
                for (; s_ErrorsSeen < Engine.Errors.Count; s_ErrorsSeen++)
                {
                    Exception e = Engine.Errors[s_ErrorsSeen];
                    string at = (e.StackTrace ?? "").Split('\n').FirstOrDefault(l => l.Trim().Length > 0) ?? "";
                    Engine.Show("exception", e.GetType().Name + ": " + e.Message + " " + at.Trim());
                }
            }
            foreach (Component c in s_Screens.Keys.ToArray())
            {
                if (c == null)
                {
                    s_Screens.Remove(c);
                    continue;
                }
                bool shown = c.gameObject.activeInHierarchy;
                if (shown && !s_Screens[c])
                    Engine.Show("screen", c.GetType().Name + Texts(c.gameObject));
                s_Screens[c] = shown;
            }
            if (s_SceneRoot != null)
            {
                foreach (UILabel label in s_SceneRoot.GetComponentsInChildren<UILabel>())
                {
                    string last;
                    if (!string.IsNullOrEmpty(label.text) && (!s_Labels.TryGetValue(label, out last) || last != label.text))
                        Engine.Show(s_SceneRoot.name, label.text);
                    s_Labels[label] = label.text;
                }
            }
            SocketMng socket = SingletonBase<SocketMng>.Get;
            string state = socket != null ? socket.behaviorState.ToString() : null;
            if (state != null && state != s_SocketState)
                Engine.Show("socket", state);
            s_SocketState = state;
        }

        static string Texts(GameObject go)
        {
            string text = string.Join(" | ", go.GetComponentsInChildren<UILabel>().Select(l => l.text).Where(s => !string.IsNullOrEmpty(s)).Distinct());
            if (text.Length > 200)
                text = text.Substring(0, 200) + "...";
            return text.Length > 0 ? ": " + text : "";
        }
    }
}
