// Stand-in for Prime31's StateKitLite: an enum state machine that calls <State>_Enter, _Tick and
// _Exit methods found by name on the subclass.
using System;
using System.Reflection;
using UnityEngine;

namespace Prime31.StateKitLite
{
    public class StateKitLite<TEnum> : MonoBehaviour where TEnum : struct, IConvertible, IComparable, IFormattable
    {
        [NonSerialized] TEnum _currentState;
        [NonSerialized] bool _hasState;
        [NonSerialized] Action _tick;
        [NonSerialized] Action _exit;

        protected TEnum currentState
        {
            get { return _currentState; }
            set
            {
                if (_hasState && _currentState.Equals(value)) return;
                _exit?.Invoke();
                _currentState = value;
                _hasState = true;
                _tick = Find(value + "_Tick");
                _exit = Find(value + "_Exit");
                Find(value + "_Enter")?.Invoke();
            }
        }

        protected TEnum initialState
        {
            set { currentState = value; }
        }

        Action Find(string name)
        {
            var method = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return method == null ? null : (Action)Delegate.CreateDelegate(typeof(Action), this, method);
        }

        protected virtual void Awake()
        {
        }

        protected virtual void Update()
        {
            _tick?.Invoke();
        }
    }
}
