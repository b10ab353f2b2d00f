// Stand-in for Unity's engine: Component and Behaviour, the parts that hang on a GameObject.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject game_object;

        public GameObject gameObject => game_object;
        public Transform transform => game_object.transform;
        public string tag { get => game_object.tag; set => game_object.tag = value; }
        public override string name { get => game_object.name; set => game_object.name = value; }

        public T GetComponent<T>() => game_object.GetComponent<T>();
        public Component GetComponent(Type type) => game_object.GetComponent(type);
        public T GetComponentInChildren<T>() => game_object.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => game_object.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => game_object.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => game_object.GetComponentsInChildren<T>(includeInactive);

        public void SendMessage(string methodName) => game_object.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => game_object.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => game_object.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) =>
            game_object.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool enabled_flag = true;

        public bool enabled
        {
            get => enabled_flag;
            set
            {
                if (enabled_flag == value) return;
                enabled_flag = value;
                if (this is MonoBehaviour mb && game_object != null) EngineLoop.update_behaviour(mb);
            }
        }
    }
}
