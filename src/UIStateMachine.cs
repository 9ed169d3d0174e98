using System;
using System.Collections.Generic;

/// <summary>
/// Switches the screens of the UI scene. changeState&lt;T&gt;(true) leaves the current screen,
/// changeState&lt;T&gt;(false) opens T over it; changeToPreviousState goes back.
/// </summary>
public class UIStateMachine
{
    Dictionary<Type, UIState> states = new Dictionary<Type, UIState>();
    /// <summary>The screens gone back to, with whether each was left (true) or lies under (false).</summary>
    Stack<KeyValuePair<UIState, bool>> previous = new Stack<KeyValuePair<UIState, bool>>();

    public UIState currentState { get; private set; }

    public void addState(UIState state)
    {
        states[state.GetType()] = state;
    }

    public IEnumerable<UIState> States
    {
        get { return states.Values; }
    }

    public T changeState<T>(bool isSwitch = true) where T : UIState
    {
        var next = (T)states[typeof(T)];
        if (next == currentState)
        {
            return next;
        }
        if (currentState != null)
        {
            if (isSwitch)
            {
                currentState.end();
            }
            previous.Push(new KeyValuePair<UIState, bool>(currentState, isSwitch));
        }
        currentState = next;
        next.begin();
        return next;
    }

    public void changeToPreviousState()
    {
        if (previous.Count == 0)
        {
            return;
        }
        var back = previous.Pop();
        currentState.end();
        currentState = back.Key;
        if (back.Value)
        {
            currentState.begin();
        }
    }

    public void update(float deltaTime)
    {
        if (currentState != null)
        {
            currentState.update(deltaTime);
        }
    }
}
