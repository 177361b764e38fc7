using UnityEngine;
using TaldeVex.Core.Controller;
using MisaTro.Services;

namespace TaldeVex.Backend.Com
{
	/**
		* All COM classes must extend BaseCom
		*/
	public abstract class BaseCom
	{
        /**
         * Abstract method to be overridden by
         * all com classes. The method should
         * set protocols and initialize data
         * where and when needed.
         */
        public abstract void Initialize();
		
		protected BaseCom() {
		}
	}
}
