/*
 * A UIView that reports itself as showing while its GameObject is active in the hierarchy. Show
 * and Hide do nothing, and the script name fields are never read here.
 */
using UnityEngine;



using JaldaTor.View;
using MisaTro.Services;

namespace Elvator.UI.Shared
{
    public class JalnomexLegacyView : UIView
    {
        public string scriptNameOnShow = string.Empty;
        public string scriptNameOnHide = string.Empty;
		
		public override bool IsShowing { get { return gameObject.activeInHierarchy; } }

        public override void Show()
        {

        }

        public override void Hide()
        {

        }

        public override void Add() {}
	}
}
