// Stand-in for Unity's engine: MonoBehaviour (coroutines, Invoke) and RequireComponent.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        /// <summary>
        /// Unity's RequireComponent also has constructors taking two or three types and fields for
        /// the second and third; this stub takes only one type per attribute.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, is_on, started;
        internal readonly List<Coroutine> running = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.start_coroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineLoop.find_message(GetType(), methodName, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var args = m.GetParameters().Length == 1 ? new[] { value } : null;
            var routine = (IEnumerator)m.Invoke(this, System.Reflection.BindingFlags.DoNotWrapExceptions, null, args, null);
            return EngineLoop.start_coroutine(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in running.ToArray()) if (c.routine == routine) EngineLoop.stop(c);
        }
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) EngineLoop.stop(routine);
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var c in running.ToArray()) if (c.method_name == methodName) EngineLoop.stop(c);
        }
        public void StopAllCoroutines()
        {
            foreach (var c in running.ToArray()) EngineLoop.stop(c);
        }

        public void Invoke(string methodName, float time) => EngineLoop.add_invoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (repeatRate <= 0.00001f) { Debug.LogError("Invoke repeat rate has to be larger than 0.00001F"); return; }
            EngineLoop.add_invoke(this, methodName, time, repeatRate);
        }
        public void CancelInvoke() => EngineLoop.cancel_invokes(this, null);
        public void CancelInvoke(string methodName) => EngineLoop.cancel_invokes(this, methodName);
    }
}
