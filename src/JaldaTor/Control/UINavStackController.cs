using System;
using System.Collections.Generic;
using MisaTro.Services;
using JaldaTor.Control.Transition;

namespace JaldaTor.Control
{
	/// <summary>
	/// Nav stack controller.
	/// 
	/// A smaller part of the larger navigation system:
	/// the UINavStackController manages a stack of "nav stackables" and will ensure play nice when adding/removing
	/// the stackables (be it via transitions or non).
	/// </summary>
	public class UINavStackController {
		//////////////////////////////////////////////////
		// private member variables
		//////////////////////////////////////////////////   
		private static readonly Type DefaultTransitionType = typeof(FrameDelaySnapTransition);
		private Stack<INavBarStackable> stack = new Stack<INavBarStackable>();
	
		//////////////////////////////////////////////////
		// properties
		//////////////////////////////////////////////////
		/// <summary>
		/// Gets the stack count.
		/// </summary>
		/// <value>The stack count.</value>
		public int StackCount {
			get
			{
				return stack.Count;
			}
		}

		/// <summary>
		/// Peek the top of stack object.
		/// </summary>
		/// <value>The peek.</value>
		public INavBarStackable Peek {
			get
			{
				return stack.Peek();
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="Control.UINavStackController"/> is transitioning
		/// </summary>
		/// <value><c>true</c> if is transitioning; otherwise, <c>false</c>.</value>
		public bool IsTransitioning {
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the on transition delegate handler.
		///
		/// Triggers when a transition begins.
		/// </summary>
		/// <value>The on transition (INavBarStackable: to) delegate method handler.</value>
		public Action<INavBarStackable> OnTransition {
			get;
			set;
		}
		//////////////////////////////////////////////////
		// public methods
		////////////////////////////////////////////////// 
		/// <summary>
		/// Push the specified stackable with the default transition.
		/// </summary>
		/// <param name="newStackable">New stackable, which will be the new top of stack.</param>
		public void Push(INavBarStackable newStackable) {
			KeyValuePair<INavBarStackable, INavBarStackable> fromAndTo;

			try {
				// change model, no transition...
				fromAndTo = PushWithoutTransition(newStackable);
			} catch ( Exception exception ) {
				Debug.LogWarning("Push: failed with exception = \n" + exception, Debug.LogTag.Untagged);

				return;
			}

			// ...transition
			Transition(fromAndTo.Key, fromAndTo.Value, true);
		}

		/// <summary>
		/// Push with transition.
		///
		/// Useful while transitioning between 2 views of similar context.
		/// </summary>
		/// <param name="newStackable">New stackable.</param>
		/// <param name="transition">Transition.</param>
		/// <param name="onDone">On done.</param>
		public void PushWithTransition(INavBarStackable newStackable, UITransitionController transition, Action onDone) {
			KeyValuePair<INavBarStackable, INavBarStackable> fromAndTo;

			try {
				// change model, no transition...
				fromAndTo = PushWithoutTransition(newStackable);
			} catch ( Exception exception ) {
				Debug.LogWarning("Push: failed with exception = \n" + exception, Debug.LogTag.Untagged);

				return;
			}

			// ...transition
			Transition(fromAndTo.Key, fromAndTo.Value, true , transition, onDone);
		}

		/// <summary>
		/// Pop the top-most stackable off of the stack, with a transition.
		/// </summary>
		public void Pop() {
			KeyValuePair<INavBarStackable, INavBarStackable> fromAndTo;

			try {
				// change model, no transition...
				fromAndTo = PopWithoutTransition();
			} catch ( Exception exception ) {
				Debug.LogWarning("Pop: failed with exception = \n" + exception, Debug.LogTag.Untagged);

				return;
			}

			// ...transition
			Transition(fromAndTo.Key, fromAndTo.Value, false);
		}

		/// <summary>
		/// Pops with transition.
		/// </summary>
		/// <param name="newStackable">New stackable.</param>
		/// <param name="transition">Transition.</param>
		/// <param name="onDone">On done.</param>
		public void PopWithTransition(INavBarStackable newStackable, UITransitionController transition, Action onDone) {
			KeyValuePair<INavBarStackable, INavBarStackable> fromAndTo;
			
			try {
				// change model, no transition...
				fromAndTo = PopWithoutTransition();
			} catch ( Exception exception ) {
				Debug.LogWarning("Pop: failed with exception = \n" + exception, Debug.LogTag.Untagged);
				
				return;
			}
			
			// ...transition
			Transition(fromAndTo.Key, fromAndTo.Value, false, transition, onDone);
		}

		/// <summary>
		/// Push the new stackable onto the stack, but do not transition.
		///
		/// Useful when having a "clean" of stack transition e.g. pop all and push new one.
		/// </summary>
		/// <param name="newStackable">New stackable.</param>
		public KeyValuePair<INavBarStackable, INavBarStackable> PushWithoutTransition(INavBarStackable newStackable) {
			// prevent transition overlap
			if ( IsTransitioning ) {
				throw new InvalidOperationException("Cannot push: currently in a transition.");
			}

			if ( newStackable == null ) {
				throw new ArgumentNullException("newStackable");
			}

			INavBarStackable stackTop = null;

			if ( stack.Count > 0 ) {
				stackTop = stack.Peek();
			}

			if ( newStackable == stackTop ) {
				throw new InvalidOperationException("Cannot push: specified stackable is already on stack.");
			}
			
			if ( stackTop != null ) {
				stackTop.NavController = null;
			}

			stack.Push(newStackable);
				
			newStackable.NavController = this;
			newStackable.OnPush();

			return new KeyValuePair<INavBarStackable, INavBarStackable>(stackTop, newStackable);
		}

		/// <summary>
		/// Pop the top-most stackable off of the stack, without transition.
		///
		/// Useful when having a "flush" and transition to a new stackable. Other useful occasions exist. 
		/// </summary>
		/// <returns>The without transition.</returns>
		public KeyValuePair<INavBarStackable, INavBarStackable> PopWithoutTransition() {
			// prevent transition overlap
			if ( IsTransitioning ) {
				throw new InvalidOperationException("Cannot pop: currently in a transition.");
			}

			if ( stack.Count < 1 ) {
				throw new InvalidOperationException("Cannot pop: stack is empty.");
			}

			INavBarStackable outTop = stack.Pop();

			outTop.OnPop();
			outTop.NavController = null;

			INavBarStackable inTop = null;

			if ( stack.Count > 0 ) {
				inTop = stack.Peek();
				
				inTop.NavController = this;
			}

			return new KeyValuePair<INavBarStackable, INavBarStackable>(outTop, inTop);
		}

		/// <summary>
		/// Transition between to IUINavStackable (using DefaultTransitionType)
		/// 
		/// NB: Will do nothing if IsTransitioning.
		/// </summary>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		/// <param name="isForwards">If set to <c>true</c> is forwards.</param>
		public void Transition(INavBarStackable from, INavBarStackable to, bool isForwards) {
			if ( !typeof(UITransitionController).IsAssignableFrom(DefaultTransitionType) ) {
				throw new ArgumentException("DefaultTransitionType must inherit from UITransitionController");
			}
		
			UITransitionController transitionController = UITransitionController.CreateTransition(DefaultTransitionType);

			Transition(from, to, isForwards, transitionController, null);
		}

		/// <summary>
		/// Transition between to IUINavStackable.
		/// 
		/// NB: Will do nothing if IsTransitioning.
		/// </summary>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		/// <param name="isForwards">If set to <c>true</c> is forwards.</param>
		public void Transition(INavBarStackable from, INavBarStackable to, bool isForwards, UITransitionController transition, Action onDone) {
			Debug.LogInfo("Transition: from = " + from + ", to = " + to, Debug.LogTag.Untagged);

			if ( IsTransitioning ) {
				Debug.LogWarning("Will not transition: already in a transition.", Debug.LogTag.Untagged);
				return;
			}

			IsTransitioning = true;

			transition.From = (UIViewController) from;
			transition.To = (UIViewController) to;
			
			Action onTransitionDone = () => {
				IsTransitioning = false;

				if ( onDone != null ) {
					onDone();
				}

				return;
			};

			transition.OnTransitionDone = onTransitionDone;

			transition.BeginTransition();

			if ( OnTransition != null ) {
				OnTransition(to);
			}
		}

		public void ClearAndPush(INavBarStackable stackable) {
			Debug.LogInfo("ClearAndPush: stackable = " + stackable, Debug.LogTag.Untagged);

			INavBarStackable from = Clear();

			Debug.LogInfo("ClearAndPush: from = " + from, Debug.LogTag.Untagged);

			KeyValuePair<INavBarStackable, INavBarStackable> fromAndTo = PushWithoutTransition(stackable);

			Transition(from, fromAndTo.Value, true);
		}

		/// <summary>
		/// Remove all stackables on the stack, without transition.
		///
		/// Returns null if the stack is already empty.
		/// </summary>
		/// <returns>The former top of stack.</returns>
		public INavBarStackable Clear() {
			if ( stack.Count == 0 ) {
				return null;
			}

			KeyValuePair<INavBarStackable, INavBarStackable> fromAndTo = PopWithoutTransition();

			while ( stack.Count > 0 ) {
				PopWithoutTransition();
			}

			return fromAndTo.Key;
		}
	}
}
