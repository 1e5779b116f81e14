// A plain stand-in for Unity's Android Java bridge (AndroidJavaObject, AndroidJavaClass); not the
// real thing. There is no device: every call is recorded in AndroidJavaObject.Calls and logged,
// and gives back a plain value (a new AndroidJavaObject for object results, default otherwise;
// the Intent constants the game reads give their Android values). Dispose has no native reference
// to release.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // Stand-in only: every call made, in order, as "member arg1 arg2 ...", e.g.
        // "moveTaskToBack true", "putExtra android.intent.extra.TEXT <text>", "startActivity android.content.Intent".
        public static readonly List<string> Calls = new List<string>();

        static readonly Dictionary<string, string> constants = new Dictionary<string, string>
        {
            { "ACTION_SEND", "android.intent.action.SEND" },
            { "EXTRA_STREAM", "android.intent.extra.STREAM" },
            { "EXTRA_TEXT", "android.intent.extra.TEXT" },
            { "EXTRA_SUBJECT", "android.intent.extra.SUBJECT" },
        };

        // What this object stands for: its class name, or the call that gave it back.
        readonly string description;

        public AndroidJavaObject(string className, params object[] args)
        {
            description = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Record(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            return Result<T>(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            return Result<T>(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            Record(fieldName, new object[0]);
            string constant;
            if (typeof(T) == typeof(string) && constants.TryGetValue(fieldName, out constant))
                return (T)(object)constant;
            return Result<T>(fieldName, new object[0]);
        }

        public override string ToString()
        {
            return description;
        }

        public void Dispose()
        {
        }

        static T Result<T>(string member, object[] args)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                string made = args.Length == 0 ? member : member + "(" + Join(args) + ")";
                return (T)(object)new AndroidJavaObject(made);
            }
            return default(T);
        }

        static void Record(string member, object[] args)
        {
            string entry = args.Length == 0 ? member : member + " " + Join(args);
            Calls.Add(entry);
            Debug.Log("Android: " + entry);
        }

        static string Join(object[] args)
        {
            return string.Join(" ", args.Select(a => a is bool ? ((bool)a ? "true" : "false") : "" + a));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
