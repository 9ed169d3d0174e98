// Stand-in for Prime31 StateKit: SKState<T> (a state with a context) and SKStateMachine<T> (runs one state at a time).
using System;
using System.Collections.Generic;

namespace Prime31.StateKit
{
    public abstract class SKState<T>
    {
        protected SKStateMachine<T> _machine;
        protected T _context;

        public SKState() { }

        internal void setMachineAndContext(SKStateMachine<T> machine, T context)
        {
            _machine = machine;
            _context = context;
            onInitialized();
        }

        // Called once, when the state joins a machine.
        public virtual void onInitialized() { }
        public virtual void begin() { }
        // Checks for transitions; runs before update each frame.
        public virtual void reason() { }
        public abstract void update(float deltaTime);
        public virtual void end() { }
    }

    public sealed class SKStateMachine<T>
    {
        public event Action onStateChanged;

        readonly Dictionary<Type, SKState<T>> _states = new Dictionary<Type, SKState<T>>();
        readonly T _context;
        SKState<T> _currentState;

        public SKState<T> previousState;
        public float elapsedTimeInState;

        // Registers initialState and begins it.
        public SKStateMachine(T context, SKState<T> initialState)
        {
            _context = context;
            addState(initialState);
            _currentState = initialState;
            _currentState.begin();
        }

        public void addState(SKState<T> state)
        {
            state.setMachineAndContext(this, _context);
            _states[state.GetType()] = state;
        }

        public void update(float deltaTime)
        {
            elapsedTimeInState += deltaTime;
            SKState<T> s = _currentState;
            s.reason();
            // reason() may have switched states; update the one now current
            _currentState.update(deltaTime);
        }

        // Ends the current state and begins the registered R (the current one again if it is R).
        public R changeState<R>() where R : SKState<T>
        {
            Type type = typeof(R);
            if (_currentState != null && _currentState.GetType() == type) return (R)_currentState;
            SKState<T> next;
            if (!_states.TryGetValue(type, out next))
                throw new InvalidOperationException(GetType().Name + ": state " + type + " does not exist. Did you forget to add it by calling addState?");
            if (_currentState != null) _currentState.end();
            previousState = _currentState;
            _currentState = next;
            elapsedTimeInState = 0f;
            _currentState.begin();
            if (onStateChanged != null) onStateChanged();
            return (R)_currentState;
        }
    }
}
