// Stand-in for the StateKit state machine (Prime31.StateKit): states keyed by type, one current
// state that is updated each frame and changed by type.
using System;
using System.Collections.Generic;

namespace Prime31.StateKit
{
	public abstract class SKState<T>
	{
		protected SKStateMachine<T> _machine;
		protected T _context;

		internal void setMachineAndContext(SKStateMachine<T> machine, T context)
		{
			_machine = machine;
			_context = context;
		}

		public virtual void begin() { }
		public abstract void update(float deltaTime);
		public virtual void end() { }
	}

	public sealed class SKStateMachine<T>
	{
		T _context;
		Dictionary<Type, SKState<T>> _states = new Dictionary<Type, SKState<T>>();

		public SKState<T> currentState { get; private set; }

		public SKStateMachine(T context, SKState<T> initialState)
		{
			_context = context;
			addState(initialState);
			currentState = initialState;
			currentState.begin();
		}

		public void addState(SKState<T> state)
		{
			state.setMachineAndContext(this, _context);
			_states[state.GetType()] = state;
		}

		public void update(float deltaTime) { currentState.update(deltaTime); }

		/// <summary>Ends the current state and begins the registered one of type R.</summary>
		public R changeState<R>() where R : SKState<T>
		{
			currentState.end();
			currentState = _states[typeof(R)];
			currentState.begin();
			return (R)currentState;
		}
	}
}
