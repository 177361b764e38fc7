/*
 * A view that can sit on a navigation stack, with a title, push and pop hooks, and a flag for
 * hiding the nav bar.
 */
namespace JaldaTor.Control
{
	public interface INavBarStackable : IUIViewController
	{
        string NavBarTitle { get; }
		UINavStackController NavController { get; set; }
		void OnPush();
		void OnPop();
		bool HideNavBarOnShow { get; }
	}
}
