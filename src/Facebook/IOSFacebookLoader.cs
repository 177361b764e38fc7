/*
 * Gives the compiled Facebook loader its iOS implementation, fetched as an IOSFacebook component
 * from the factory.
 */
using static FB;
using UnityEngine;

namespace Facebook
{
	public class IOSFacebookLoader : CompiledFacebookLoader {
		public IOSFacebookLoader ()
		{
		}
		
		protected override IFacebook fb { 
			get { 
				return FBComponentFactory.GetComponent<IOSFacebook> ();
			}
		}
	}
}
