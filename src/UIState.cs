using UnityEngine;

/// <summary>
/// A screen of the UI scene. It registers with the UI state machine when it wakes; the machine
/// calls begin when the screen opens and end when it is left.
/// </summary>
public class UIState : MonoBehaviour
{
    protected UIStateMachine _machine;
    protected GameObject _gameObject;
    /// <summary>True while this screen is the current one.</summary>
    protected bool isActived;

    protected virtual void Awake()
    {
        _gameObject = gameObject;
        _machine = transform.root.GetComponent<UIController>().StateMachine;
        _machine.addState(this);
    }

    protected virtual void Start()
    {
    }

    public virtual void begin()
    {
        isActived = true;
        BeginAnimation();
    }

    public virtual void end()
    {
        isActived = false;
        EndAnimation();
    }

    public virtual void update(float deltaTime)
    {
    }

    protected virtual void BeginAnimation()
    {
        UIPanelSwitcher.AlphaShow(_gameObject);
    }

    protected virtual void EndAnimation()
    {
        UIPanelSwitcher.AlphaHide(_gameObject);
    }
}
