/*
 * Routes one back action per Escape key release, by priority: close the open menu, else pop the
 * nav bar stack, else send a tab section back to the New section.
 */
using Elvator.UI.Home;
using Elvator.UI.Master;
using Elvator.UI.Menu;
using Elvator.UI.NavBar;
using Elvator.UI.TabMenu;
using Elvator.UI.UnityWebView;
using UnityEngine;

public class BackButton : MonoBehaviour 
{
    void Update ()
    {
        //If the back key IS pressed on the keyboard or the DPD.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            //Close View
            if (((MenuViewController)UIControllerLibrary.Instance.Menu.Controller).IsVisible)
            {
                ((MenuViewController)UIControllerLibrary.Instance.Menu.Controller).CloseButtonPressed();
            }

            //Back from a screen pushed on the nav bar
            else if (((NavBarViewController)UIControllerLibrary.Instance.NavBar.Controller).Stack.StackCount > 1)
            {
                ((NavBarViewController)UIControllerLibrary.Instance.NavBar.Controller).BackButtonPressed();
            }

            //Return to Home from any section
            else if (((TabMenuController)UIControllerLibrary.Instance.TabMenu.Controller).IsVisible)
            {
                // While the web view is active but hidden, the key press is ignored here.
                if (UIMasterController.Instance.IsWebViewActive() && ((WebViewController)UIControllerLibrary.Instance.WebView.Controller).WebviewHidden)
                {
                    return;
                }

                // If Home is already the active view, the press does nothing.
                if (((HomeViewController)UIControllerLibrary.Instance.Home.Controller).IsViewActivated() == false)
                {
                    Debug.Log("BackButton: TabMenu hide");
                    ((TabMenuController)UIControllerLibrary.Instance.TabMenu.Controller).GoToSection(TabMenuController.ButtonsName.New);
                    
                }
            }
        }
    }
}
