/*
 * Implements a parameterless event whose Send delegate starts as the no-op Empty. Register appends
 * a delegate built from a target object and method name, and Unregister removes that target's
 * methods from Send; both then call Refresh. TrySend calls Send only when it is non-null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public class vp_Message : vp_Event {

	public Sender Send;
	public delegate void Sender();

	public vp_Message( string name ): base( name ) { InitFields(); }

	public void TrySend()
	{
		// A null Send returns quietly instead of throwing on invocation.
		if (Send == null || !Send.GetInvocationList().Any())
			return;

		this.Send();
	}

	protected static void Empty() { }
	protected override void InitFields()
	{
		m_Fields = new FieldInfo[]
		{
			GetType().GetField( "Send" )
		};

		StoreInvokerFieldNames();
		
		m_DefaultMethods = new MethodInfo[]
		{
			GetType().GetMethod( "Empty" )
		};
        
		m_DelegateTypes = new Type[]
		{
			typeof(Sender)
		};

		Prefixes = new Dictionary<String, Int32>
		{
			{"OnMessage_", 0},
		};

		// Starting with Empty keeps Send non-null after construction, even before anything
		// registers.
		Send = Empty;
	}

	public override void Register(object target, string method, int variant) {
		// variant indexes m_DelegateTypes, which holds only Sender, so any value other than 0 throws.
		Send += (Sender)Delegate.CreateDelegate(m_DelegateTypes[variant], target, method);
		Refresh();
	}

	public override void Unregister(object target) {
		RemoveExternalMethodFromField(target, m_Fields[0]);
		Refresh();
	}
}
