using System;

using UnityEngine;

namespace JaldaTor.Control.Transition
{
	/// <summary>
	/// To Use Transitions, create a GameObject(can be inside a MonoBehaviour), call static method CreateTransition
	/// then Init and BeginTransition. Set OnTransitionDone to know when the transition is over, and override
	/// OnDestroy to know when the GameObject is being destroyed.
	/// </summary>
	public abstract class UITransitionController : UIController
	{
		/// <summary>
		/// Call CreateTransition to get a new UITransitionController that will be added as a component to this GameObject.
		/// </summary>
		public static GameObject TransitionHolder = null;
		
		public abstract void BeginTransition ();
		
		protected UITransitionController () {}

		public static T CreateTransition<T>() where T:UITransitionController
		{
			return (T) TransitionHolder.AddComponent<T>();
		}

		public static UITransitionController CreateTransition(Type transitionType) 
		{
			if(!(typeof(UITransitionController).IsAssignableFrom(transitionType)))
			{
				throw new ArgumentException("TransitionType argument must inherit from UITransitionController");
			}

			return (UITransitionController) TransitionHolder.AddComponent(transitionType);
		}
		
		
		public UIViewController From{get;set;}
		
		
		public UIViewController To{get;set;}
		
		public Action OnTransitionDone{get;set;}
		
		protected void EndTransition()
		{
			if ( OnTransitionDone != null )
				OnTransitionDone();
		}
		
	}
}
