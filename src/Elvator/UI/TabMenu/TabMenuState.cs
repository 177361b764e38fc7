/*
 * Tracks a view controller's current states and checks them against required sets of states.
 * StateList<T> is an ordered list that never holds a duplicate, and its Check tells whether every
 * element of another list is contained in it. ViewControllerStateList starts with none, and adding
 * a state drops its opposite and none, so each pair among showed/hided, loaded/unloaded and
 * wait/unwait keeps at most one member. UIViewControllerStateRule keeps three such lists (current
 * states, ready rule and off rule) and answers readiness by checking the current states against
 * each rule. StringAttribute reads a StringValueAttribute text from an enum field by reflection.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Collections;
using JaldaTor.Control;

     
namespace Elvator.UI.TabMenu
{

    /// <summary>
    /// Set-like list: Add ignores duplicates and Remove ignores absent items, so Count is the
    /// number of distinct states.
    /// </summary>
    public class StateList<T> : IEnumerable<T>, IEnumerable
    {

        protected List<T> statesList;

        //----------------------------------------------------------------------
        #region constructor
        public StateList()
        {
            // Init is virtual and runs in the base constructor, before any derived constructor
            // body, so a subclass can seed the list.
            Init();
        }

        public StateList(T[] statesToAdd)
        {
            Init();

            Add(statesToAdd);
        }
        #endregion

        //----------------------------------------------------------------------
        #region IEnumerable
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        //----------------------------------------------------------------------
        #region class implementable methods
        protected virtual void Init()
        {
            statesList = new List<T>();
        }

        public void Add(T[] statesToAdd)
        {
            for (int i = 0; i < statesToAdd.Length; i++)
            {
                Add(statesToAdd[i]);
            }
        }

        public virtual void Add(T state)
        {
            if (statesList.Contains(state) == true)
            {
                return;
            }
            statesList.Add(state);
        }

        public virtual void Remove(T state)
        {
            if (statesList.Contains(state) == false)
            {
                return;
            }
            statesList.Remove(state);
        }

        public void Clear()
        {
            statesList.Clear();
        }

        public int Count
        {
            get
            {
                return statesList.Count;
            }
        }

        public bool Contains(T state)
        {
            return (statesList.Contains(state));
        }

        /// <summary>
        /// Each state is prefixed by a space, e.g. [showed, loaded] gives " showed loaded"; an
        /// empty list gives an empty string.
        /// </summary>
        public string GetString()
        {
            string log = string.Empty;
            foreach (T state in statesList)
            {
                log += " " + state;
            }

            return log;
        }
        #endregion

        //----------------------------------------------------------------------
        #region IEnumerable
        public IEnumerator<T> GetEnumerator()
        {

            // Casting the List enumerator boxes it as IEnumerator<T>, which is what lets foreach
            // over a StateList work.
            return (IEnumerator<T>)statesList.GetEnumerator();
        }
        #endregion

        //----------------------------------------------------------------------
        #region public methods

        /// <summary>
        /// compare input rule with current rule
        /// </summary>
        /// <returns>
        /// if all rules is part of current rule is true
        /// otherwise false
        /// </returns>
        /// <param name='statesToCheck'>
        /// States to check.
        /// </param>
        public bool Check(StateList<T> statesToCheck)
        {
            // Counts down once for each checked state this list contains; the result is true only
            // when all of them were found. An empty argument returns true at once.
            int count = statesToCheck.Count;
            foreach (T state in statesToCheck)
            {
                if (Contains(state) == true)
                {
                    count--;
                }
            }
            return (count == 0) ? true : false;
        }
        #endregion

    }

    /// <summary>
    /// Ready and off checks pass when the current states include every state in the matching rule
    /// list; the two checks do not depend on each other.
    /// </summary>
    public class UIViewControllerStateRule
    {
        protected ViewControllerStateList readyRule = new ViewControllerStateList();
        protected ViewControllerStateList offRule = new ViewControllerStateList();

        protected ViewControllerStateList currentStates = new ViewControllerStateList();

        /// <summary>
        /// count of rules means how mach states should be required to be ready
        /// </summary>
        public class ViewControllerStateList : StateList<UIViewController.viewState>
        {
            //------------------------------------------------------------------
            public ViewControllerStateList()
            {
            }


            //------------------------------------------------------------------
            protected override void Init()
            {
                base.Init();
                // After Clear the list is empty, without this none entry.
                statesList.Add(UIViewController.viewState.none);
            }

            //------------------------------------------------------------------
            public override void Add(UIViewController.viewState state)
            {
                // The state is added first and its opposite removed afterwards. Example: [none],
                // Add(loaded) gives [loaded], Add(showed) gives [loaded, showed], then Add(hided)
                // gives [loaded, hided].
                base.Add(state);

                if (state == UIViewController.viewState.showed)
                {
                    Remove(UIViewController.viewState.hided);
                    Remove(UIViewController.viewState.none);
                }

                if (state == UIViewController.viewState.hided)
                {
                    Remove(UIViewController.viewState.showed);
                    Remove(UIViewController.viewState.none);
                }

                if (state == UIViewController.viewState.loaded)
                {
                    Remove(UIViewController.viewState.none);
                    Remove(UIViewController.viewState.unloaded);
                }

                if (state == UIViewController.viewState.unloaded)
                {
                    Remove(UIViewController.viewState.none);
                    Remove(UIViewController.viewState.loaded);
                }

                if (state == UIViewController.viewState.wait)
                {
                    Remove(UIViewController.viewState.none);
                    Remove(UIViewController.viewState.unwait);
                }

                if (state == UIViewController.viewState.unwait)
                {
                    Remove(UIViewController.viewState.none);
                    Remove(UIViewController.viewState.wait);
                }

            }

        }

        //----------------------------------------------------------------------
        public UIViewControllerStateRule()
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="Elvator.UI.TabMenu.UIViewControllerStateRule"/> class.
        /// </summary>
        /// <param name='t_onrules'>
        /// T_onrules.
        /// </param>
        public UIViewControllerStateRule(UIViewController.viewState[] t_onrules, UIViewController.viewState[] t_offRules)
        {
            // Both lists begin as [none]; adding any paired state from the arrays removes that
            // none.
            readyRule.Add(t_onrules);
            offRule.Add(t_offRules);
        }

        //----------------------------------------------------------------------
        public void AddReadyRule(UIViewController.viewState state)
        {
            readyRule.Add(state);
        }

        public void AddOffRule(UIViewController.viewState state)
        {
            offRule.Add(state);
        }

        //----------------------------------------------------------------------
        public void AddCurrentRule(UIViewController.viewState state)
        {
            // Goes through the pair-exclusion Add, so recording showed removes hided from the
            // current states.
            currentStates.Add(state);
        }

        //----------------------------------------------------------------------
        public void RemoveReadyRule(UIViewController.viewState state)
        {
            readyRule.Remove(state);
        }

        public void RemoveOffRule(UIViewController.viewState state)
        {
            offRule.Remove(state);

        }

        //----------------------------------------------------------------------
        public void RemoveCurrentRule(UIViewController.viewState state)
        {
            currentStates.Remove(state);
        }

        //----------------------------------------------------------------------
        public void ClearReadyRule(UIViewController.viewState state)
        {
            readyRule.Clear();
        }

        public void ClearOffRule(UIViewController.viewState state)
        {
            offRule.Clear();
        }

        //----------------------------------------------------------------------
        public void ClearCurrentRule(UIViewController.viewState state)
        {
            currentStates.Clear();
        }

		//----------------------------------------------------------------------
		public bool IsCurrentStatesReady()
		{
			// Argument order matters: currentStates is the container and readyRule is the list
			// that must be fully contained.
			return currentStates.Check(readyRule);
		}
		
		public bool IsCurrentStatesOff()
		{
			return currentStates.Check(offRule);
		}
        //----------------------------------------------------------------------
        public string GetString()
        {
            // Example output: currentStatesList [ loaded showed] readyRule [ showed] offRule [
            // hided].
            string log = "currentStatesList [" + currentStates.GetString() + "] readyRule [" + readyRule.GetString() + "] offRule [" + offRule.GetString() +"]";
            return log;
        }
    }

    //--------------------------------------------------------------------------

    public class StringValueAttribute : Attribute
    {
        private string _value;
 
        public StringValueAttribute(string value)
        {
            this._value = value;
        }
 
        public string Value
        {
            get { return _value; }
        }
    }

	public class StringAttribute
	{
		//------------------------------------------------------------------
		public StringAttribute()
		{
		}
		
		//------------------------------------------------------------------
        public static string GetStringValue(Enum value)
        {
            // Returns null when the enum field has no StringValueAttribute; with several, only the
            // first is used.
            string output = null;
            Type type = value.GetType();
 
            // Finds the enum member's field by its name from ToString, then reads the attribute
            // declared directly on that field.
            FieldInfo fi = type.GetField(value.ToString());
            StringValueAttribute[] attrs = fi.GetCustomAttributes(typeof(StringValueAttribute), false) as StringValueAttribute[];
            if (attrs.Length > 0)
            {
                output = attrs[0].Value;
            }
 
            return output;
        }
	}
}
