// Stand-in for the Android device as NativeShare reaches it through AndroidJavaClass and
// AndroidJavaObject: android.content.Intent, android.net.Uri and the player's current activity,
// whose startActivity prints the chooser it is given. Plain, not Unity's or Android's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal readonly string className;
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        /// <summary>Intent's setAction, setType and putExtra, each returning the intent.</summary>
        public T Call<T>(string methodName, params object[] args)
        {
            // Only Intent's setAction, setType and putExtra are handled. Any other class or method
            // throws MissingMethodException, whereas Unity's AndroidJavaObject calls the Java
            // method through JNI.
            if (className != "android.content.Intent")
                throw new System.MissingMethodException(className, methodName);
            switch (methodName)
            {
                case "setAction":
                    fields["action"] = args[0];
                    break;
                case "setType":
                    fields["type"] = args[0];
                    break;
                case "putExtra":
                    fields[(string)args[0]] = args[1];
                    break;
                default:
                    throw new System.MissingMethodException(className, methodName);
            }
            return (T)(object)this;
        }

        /// <summary>The activity's startActivity: prints the chooser's title and its intent.</summary>
        public void Call(string methodName, params object[] args)
        {
            // Only startActivity on the current activity is handled. It logs the chooser through
            // Debug.Log instead of starting an Android activity.
            if (className != "com.unity3d.player.UnityPlayerActivity" || methodName != "startActivity")
                throw new System.MissingMethodException(className, methodName);
            AndroidJavaObject chooser = (AndroidJavaObject)args[0];
            AndroidJavaObject intent = (AndroidJavaObject)chooser.fields[AndroidJavaClass.EXTRA_INTENT];
            Debug.Log("[activity] chooser \"" + chooser.fields[AndroidJavaClass.EXTRA_TITLE] + "\": action " + intent.Get("action")
                + ", type " + intent.Get("type") + ", subject " + intent.Get(AndroidJavaClass.EXTRA_SUBJECT)
                + ", stream " + intent.Get(AndroidJavaClass.EXTRA_STREAM) + ", text " + intent.Get(AndroidJavaClass.EXTRA_TEXT));
        }

        object Get(string key)
        {
            return fields.TryGetValue(key, out object value) ? value : null;
        }

        public override string ToString()
        {
            return className == "android.net.Uri" ? (string)fields["uri"] : className;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        internal const string EXTRA_STREAM = "android.intent.extra.STREAM";
        internal const string EXTRA_TEXT = "android.intent.extra.TEXT";
        internal const string EXTRA_SUBJECT = "android.intent.extra.SUBJECT";
        internal const string EXTRA_TITLE = "android.intent.extra.TITLE";
        internal const string EXTRA_INTENT = "android.intent.extra.INTENT";

        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            switch (className + "." + fieldName)
            {
                case "android.content.Intent.ACTION_SEND":
                    return (T)(object)"android.intent.action.SEND";
                case "android.content.Intent.EXTRA_STREAM":
                    return (T)(object)EXTRA_STREAM;
                case "android.content.Intent.EXTRA_TEXT":
                    return (T)(object)EXTRA_TEXT;
                case "android.content.Intent.EXTRA_SUBJECT":
                    return (T)(object)EXTRA_SUBJECT;
                case "com.unity3d.player.UnityPlayer.currentActivity":
                    return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
            }
            throw new System.MissingFieldException(className, fieldName);
        }

        /// <summary>Uri.parse and Intent.createChooser.</summary>
        public T CallStatic<T>(string methodName, params object[] args)
        {
            AndroidJavaObject result;
            if (className == "android.net.Uri" && methodName == "parse")
            {
                result = new AndroidJavaObject("android.net.Uri");
                result.fields["uri"] = args[0];
            }
            else if (className == "android.content.Intent" && methodName == "createChooser")
            {
                result = new AndroidJavaObject("android.content.Intent");
                result.fields["action"] = "android.intent.action.CHOOSER";
                result.fields[EXTRA_INTENT] = args[0];
                result.fields[EXTRA_TITLE] = args[1];
            }
            else
                throw new System.MissingMethodException(className, methodName);
            return (T)(object)result;
        }
    }
}
