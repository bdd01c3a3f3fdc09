/*
 * Wraps a parameterless Action as a Boo ICallable; Call ignores its arguments and returns null.
 */
using System;

public class DelegateCallable : Boo.Lang.ICallable {
	private readonly Action action;
	
	public DelegateCallable(Action action) {
		this.action = action;
	}
	
	public object Call(object[] args) {
		action();
		return null;
	}
}
