/*
 * A UIView that reports itself as showing while its GameObject is active in the hierarchy. Show
 * and Hide do nothing, and the script name fields are never read here.
 */
using Elvator.UI.Shared.Events;
using UnityEngine;

using MisaTro.UI.Common;
using MisaTro.DoubleDispatchEventing;


using JaldaTor.View;
using MisaTro.Services;
using JaldaTor.View.Format;
using JaldaTor.Core;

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
	}
}
