// Stand-in for UFPS's event system base (vp_Event) and its one-argument message vp_Message<V>.
using System;
using System.Collections.Generic;
using System.Reflection;

public abstract class vp_Event
{
    protected string m_Name;
    protected FieldInfo[] m_Fields;
    protected MethodInfo[] m_DefaultMethods;
    protected Type[] m_DelegateTypes;
    protected string[] InvokerFieldNames;

    // Method-name prefix -> variant index (a target's method Prefix+EventName binds to that variant).
    public Dictionary<string, int> Prefixes;

    public vp_Event(string name) { m_Name = name; }

    protected abstract void InitFields();
    public abstract void Register(object target, string method, int variant);
    public abstract void Unregister(object target);

    // Registers every method of target named <prefix><EventName> (e.g. OnMessage_Hit).
    public void RegisterTarget(object target)
    {
        if (target == null || Prefixes == null) return;
        foreach (KeyValuePair<string, int> p in Prefixes)
        {
            MethodInfo m = target.GetType().GetMethod(p.Key + m_Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null) Register(target, m.Name, p.Value);
        }
    }

    protected void StoreInvokerFieldNames()
    {
        InvokerFieldNames = new string[m_Fields.Length];
        for (int i = 0; i < m_Fields.Length; i++) InvokerFieldNames[i] = m_Fields[i] != null ? m_Fields[i].Name : null;
    }

    // Puts the default (no-op) method back into any invoker field left empty.
    protected void Refresh()
    {
        if (m_Fields == null) return;
        for (int i = 0; i < m_Fields.Length; i++)
        {
            FieldInfo f = m_Fields[i];
            if (f == null || f.GetValue(this) != null) continue;
            MethodInfo def = m_DefaultMethods != null && i < m_DefaultMethods.Length ? m_DefaultMethods[i] : null;
            if (def != null && def.IsStatic) f.SetValue(this, Delegate.CreateDelegate(f.FieldType, def));
        }
    }

    // Removes every method of target from the delegate held in field.
    protected void RemoveExternalMethodFromField(object target, FieldInfo field)
    {
        Delegate d = field.GetValue(this) as Delegate;
        if (d == null) return;
        foreach (Delegate part in d.GetInvocationList())
            if (ReferenceEquals(part.Target, target)) d = Delegate.Remove(d, part);
        field.SetValue(this, d);
    }
}

// A message with one argument: handlers are methods taking V.
public class vp_Message<V> : vp_Event
{
    public delegate void Sender<T>(T value);

    public Sender<V> Send;

    public vp_Message(string name) : base(name) { InitFields(); }

    // Calls Send when something is registered.
    public void TrySend(V value)
    {
        if (Send != null) Send(value);
    }

    protected override void InitFields()
    {
        m_Fields = new FieldInfo[] { GetType().GetField("Send") };
        StoreInvokerFieldNames();
        m_DefaultMethods = new MethodInfo[] { null };
        m_DelegateTypes = new Type[] { typeof(Sender<V>) };
        Prefixes = new Dictionary<string, int> { { "OnMessage_", 0 } };
    }

    // Binds target's instance method of that name (taking one V).
    public override void Register(object target, string method, int variant)
    {
        if (target == null || method == null) return;
        Send += (Sender<V>)Delegate.CreateDelegate(m_DelegateTypes[variant], target, method);
        Refresh();
    }

    public override void Unregister(object target)
    {
        RemoveExternalMethodFromField(target, m_Fields[0]);
        Refresh();
    }
}
