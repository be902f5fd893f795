// Stand-in for Unity's UI components, events and Android bridge.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase CloneFor(Dictionary<Object, Object> map);
    }

    /// <summary>
    /// Listeners added in code, plus persistent calls (target, method, argument) as a scene wires
    /// them; only the persistent calls are copied when the owner is instantiated.
    /// </summary>
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        private readonly List<(Object target, string method, object[] args)> persistent = new List<(Object, string, object[])>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void AddPersistentListener(Object target, string method, params object[] args) { persistent.Add((target, method, args)); }

        public void Invoke()
        {
            foreach (var (target, method, args) in persistent.ToList())
            {
                MethodInfo m = target.GetType().GetMethods().First(x => x.Name == method && x.GetParameters().Length == args.Length);
                try { m.Invoke(target, args); }
                catch (TargetInvocationException e) { EngineHost.Report(e.InnerException); }
            }
            foreach (var call in listeners.ToList())
            {
                try { call(); }
                catch (Exception e) { EngineHost.Report(e); }
            }
        }

        internal override UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType(), true);
            foreach (var (target, method, args) in persistent)
                copy.persistent.Add((map.TryGetValue(target, out var t) ? t : target, method, args));
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public class ButtonClickedEvent : Events.UnityEvent { }
    }

    public class CanvasScaler : Behaviour
    {
        public enum ScaleMode { ScaleWithScreenSize }
        public enum ScreenMatchMode { MatchWidthOrHeight }
        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution;
        public ScreenMatchMode screenMatchMode;
        public float matchWidthOrHeight;
    }
}

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    /// <summary>
    /// A Java object: calls go to the C# stand-in of the Java class, found by its full name.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        internal readonly Type type;
        internal readonly object instance;

        internal AndroidJavaObject(Type type, object instance) { this.type = type; this.instance = instance; }

        protected AndroidJavaObject(string className)
        {
            type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
            if (type == null) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(instance, methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { Invoke(null, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(null, methodName, args)); }

        // No Java reference is held here, so there is nothing to release.
        public void Dispose() { }

        public T GetStatic<T>(string fieldName)
        {
            var flags = BindingFlags.Public | BindingFlags.Static;
            object value = type.GetField(fieldName, flags)?.GetValue(null) ?? type.GetProperty(fieldName, flags)?.GetValue(null);
            return Wrap<T>(value);
        }

        private object Invoke(object target, string methodName, object[] args)
        {
            // The method is picked by name and argument count alone, whereas Unity finds the Java
            // method from a signature built from the argument types.
            MethodInfo m = type.GetMethods().FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: no method " + methodName + " in " + type.FullName);
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        private static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject) && value != null && !(value is AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(value.GetType(), value);
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Android
{
    /// <summary>Runtime permissions: each request is shown and the person grants it.</summary>
    public static class Permission
    {
        public const string ExternalStorageRead = "android.permission.READ_EXTERNAL_STORAGE";
        public const string ExternalStorageWrite = "android.permission.WRITE_EXTERNAL_STORAGE";
        internal static readonly HashSet<string> granted = new HashSet<string>();

        public static bool HasUserAuthorizedPermission(string permission) { return granted.Contains(permission); }

        /// <summary>
        /// The permission is granted within this call, so a check right after it already passes; in
        /// Unity the person answers the request later.
        /// </summary>
        public static void RequestUserPermission(string permission)
        {
            EngineHost.Device("[permission] " + permission + " asked: granted");
            granted.Add(permission);
        }
    }
}
