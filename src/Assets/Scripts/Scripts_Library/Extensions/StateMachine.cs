using System;
using System.Collections.Generic;

/// <summary>
/// Small state machine of skills and attacks: states are ints with enter/update/exit callbacks.
/// SetState switches at the next Update (or at once when immediate); Update runs the current state's update.
/// </summary>
public class StateMachine
{
    public const int NoState = -1;

    private class State
    {
        public Action Enter;
        public Action Update;
        public Action Exit;
    }

    private readonly Dictionary<int, State> states = new Dictionary<int, State>();
    private int currentState = NoState;
    private int nextState = NoState;
    private bool hasNextState = false;

    public void AddState(int id, Action enter, Action update, Action exit = null)
    {
        State state = new State();
        state.Enter = enter;
        state.Update = update;
        state.Exit = exit;
        states[id] = state;
    }

    /// <summary> The current state (NoState before the first switch). </summary>
    public int GetState()
    {
        return currentState;
    }

    public void SetState(int id, bool immediate = false)
    {
        if (immediate)
        {
            hasNextState = false;
            SwitchTo(id);
        }
        else
        {
            nextState = id;
            hasNextState = true;
        }
    }

    public void Update()
    {
        if (hasNextState)
        {
            hasNextState = false;
            SwitchTo(nextState);
        }

        State state;
        if (states.TryGetValue(currentState, out state) && state.Update != null)
        {
            state.Update();
        }
    }

    private void SwitchTo(int id)
    {
        State state;
        if (states.TryGetValue(currentState, out state) && state.Exit != null)
        {
            state.Exit();
        }

        currentState = id;

        if (states.TryGetValue(currentState, out state) && state.Enter != null)
        {
            state.Enter();
        }
    }
}
