// The plainest working form of a prefab: a view's class on a GameObject plus the child components its
// serialized fields bind (labels, buttons, sliders, row templates), made from the class's own fields.
// Art is blank. Also the small reflection helper that sets the fields the editor would have set.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static class Fields
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static FieldInfo Find(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, All);
                if (f != null) return f;
            }
            throw new MissingFieldException(type.Name, name);
        }

        /// <summary>Sets a field as the inspector would (private [SerializeField] ones too); returns the target.</summary>
        public static T Set<T>(this T target, string name, object value)
        {
            Find(target.GetType(), name).SetValue(target, value);
            return target;
        }

        public static object Get(object target, string name) { return Find(target.GetType(), name).GetValue(target); }

#pragma warning disable SYSLIB0050 // [NonSerialized] is what Unity's serializer reads too
        static bool NotSerialized(FieldInfo f) { return f.IsNotSerialized; }
#pragma warning restore SYSLIB0050

        /// <summary>The fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
        public static IEnumerable<FieldInfo> Serialized(Type type)
        {
            var stack = new List<Type>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) stack.Insert(0, t);
            foreach (var t in stack)
                foreach (var f in t.GetFields(All))
                    if (!f.IsInitOnly && !f.IsLiteral && !NotSerialized(f) && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null))
                        yield return f;
        }
    }

    public static class Views
    {
        static readonly Dictionary<Type, Component> templates = new Dictionary<Type, Component>();
        static readonly HashSet<Type> building = new HashSet<Type>();
        static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>
        {
            { typeof(Graphic), typeof(Image) }, { typeof(MaskableGraphic), typeof(Image) }, { typeof(Selectable), typeof(Button) },
            { typeof(TMPro.TMP_Text), typeof(TMPro.TextMeshProUGUI) }, { typeof(Renderer), typeof(MeshRenderer) },
            { typeof(Collider), typeof(BoxCollider) }, { typeof(UIWidget), typeof(UISprite) }, { typeof(UIRect), typeof(UIWidget) },
        };

        public static Sprite BlankSprite { get; private set; }
        public static Texture2D BlankTexture { get; private set; }
        public static Material BlankMaterial { get; private set; }
        public static Font BlankFont { get; private set; }

        /// <summary>Forgets the templates of an earlier run (the engine was reset).</summary>
        public static void Reset()
        {
            templates.Clear();
            BlankTexture = new Texture2D(1, 1) { name = "Blank" };
            BlankSprite = Sprite.Create(BlankTexture, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
            BlankSprite.name = "Blank";
            BlankMaterial = new Material { name = "Blank" };
            BlankFont = new Font("Blank");
        }

        sealed class Scope : IDisposable
        {
            readonly bool was = Engine.BuildingPrefabs;
            public Scope() { Engine.BuildingPrefabs = true; }
            public void Dispose() { Engine.BuildingPrefabs = was; }
        }

        /// <summary>While it lasts, new objects are template parts (for adding to a template: using (Views.Editing()) ...).</summary>
        public static IDisposable Editing() { return new Scope(); }

        /// <summary>A prefab template of the view (in no scene, no lifecycle), one per type.</summary>
        public static T Template<T>() where T : Component { return (T)Template(typeof(T)); }
        public static Component Template(Type type)
        {
            if (templates.TryGetValue(type, out var made) && made != null) return made;
            if (!building.Add(type)) return null;
            try { made = NewTemplate(type, type.Name); }
            finally { building.Remove(type); }
            templates[type] = made;
            return made;
        }

        /// <summary>A template of its own, for variants of a type (e.g. two managers set differently).</summary>
        public static T NewTemplate<T>(string name) where T : Component { return (T)NewTemplate(typeof(T), name); }
        static Component NewTemplate(Type type, string name)
        {
            using (Editing()) return Build(type, name, null, new List<Type>());
        }

        /// <summary>The view made in place (a scene object, or a child of a template being built).</summary>
        public static T Make<T>(Transform parent, string name = null) where T : Component { return (T)Make(typeof(T), parent, name); }
        public static Component Make(Type type, Transform parent, string name = null)
        {
            return Build(type, name ?? type.Name, parent, new List<Type>());
        }

        /// <summary>A plain object with a component of the given type (no fields bound).</summary>
        public static T Plain<T>(Transform parent, string name) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        /// <summary>A button wired as in the editor: clicking it calls the action's method on its target.</summary>
        public static Button Button(Transform parent, string name, UnityAction action)
        {
            var button = Plain<Button>(parent, name);
            UnityEventTools.AddPersistentListener(button.onClick, action);
            return button;
        }

        public static void Wire(Button button, UnityAction action) { UnityEventTools.AddPersistentListener(button.onClick, action); }
        public static void Wire(Toggle toggle, UnityAction action) { UnityEventTools.AddVoidPersistentListener(toggle.onValueChanged, action); }

        static Component Build(Type type, string name, Transform parent, List<Type> path)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            var component = type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.GetComponent(type) ?? go.AddComponent(type);
            // A window keeps its content under its main panel (shown and hidden with it).
            var owner = go.transform;
            if (component is UiBaseWindow)
            {
                var panel = Child(owner, "mainPanel");
                component.Set("mainPanel", panel);
                owner = panel.transform;
            }
            path.Add(type);
            foreach (var field in Fields.Serialized(type))
            {
                if (field.GetValue(component) is object current && !(current is UnityEngine.Object o && o == null)) continue;
                if (field.FieldType == typeof(ToggleGroup) && component is Toggle) continue; // a toggle is in a group only where the editor puts it
                var value = ValueFor(field, owner, path);
                if (value != null) field.SetValue(component, value);
            }
            path.RemoveAt(path.Count - 1);
            return component;
        }

        static object ValueFor(FieldInfo field, Transform owner, List<Type> path)
        {
            var t = field.FieldType;
            if (t == typeof(Sprite)) return BlankSprite;
            if (t == typeof(Texture) || t == typeof(Texture2D)) return BlankTexture;
            if (t == typeof(Material)) return BlankMaterial;
            if (t == typeof(Font)) return BlankFont;
            if (t == typeof(GameObject)) return Child(owner, field.Name);
            if (t == typeof(Transform) || t == typeof(RectTransform)) return Child(owner, field.Name).transform;
            if (!typeof(Component).IsAssignableFrom(t)) return null;
            if (concrete.TryGetValue(t, out var c)) t = c;
            if (t.IsAbstract || path.Contains(t) || path.Count > 6) return null;
            var lower = field.Name.ToLowerInvariant();
            if (lower.Contains("prefab") || lower.Contains("prafab") || lower.Contains("template")) return Template(t);
            return Build(t, field.Name, owner, path);
        }

        static GameObject Child(Transform owner, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(owner, false);
            return go;
        }
    }
}
