// Stand-in for the Unity engine (UnityEngine): the Android Java bridge (AndroidJavaClass, AndroidJavaObject); calls are printed.

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly string className;

        public AndroidJavaObject(string className, params object[] args) {
            this.className = className;
        }

        public void Call(string methodName, params object[] args) {
            Debug.Log("AndroidJavaObject " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public override string ToString() {
            return className;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) {
        }

        // A new object named after the field.
        public T GetStatic<T>(string fieldName) {
            return (T)(object)new AndroidJavaObject(fieldName);
        }
    }
}
