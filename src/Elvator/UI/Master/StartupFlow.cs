/*
 * Builds the ordered list of UI flows to run at startup, in two variants. Both variants take
 * controller instances from UIControllerLibrary.Instance and launch state from
 * AppController.Instance. ALPHA uses the EN onboarding and can also add a personal-info update
 * flow and a cinema selection flow; BETA uses only the CN onboarding. Both register the
 * mic-permission flow's observer before choosing flows. Both also change settings such as
 * shouldUseNavBar on shared controller instances, and those changes persist after the call.
 * UIControllerLibrary.Init must run first, otherwise Instance is null.
 */
using System.Collections.Generic;
using Elvator.Core;
using Elvator.UI.CinemaSelect;
using Elvator.UI.DoB;
using Elvator.UI.Gender;
using Elvator.UI.Onboarding.EN;
using Elvator.UI.UpdatePersonalInfo;
using JaldaTor.Control.Flow;


namespace Elvator.UI.Master
{
    public class StartupFlowALPHA
    {
        /// <summary>
        /// Example: a first launch with onboarding not required, DoB required, gender not required
        /// and theme select required gives three flows in order: micPermissions, then the update
        /// flow holding only the DoB sub-flow, then cinema select. On a later launch the age and
        /// gender checks are ignored, giving micPermissions plus cinema select if it is required.
        /// </summary>
        public static List<UIFlowController> GetFlows()
        {
            List<UIFlowController> flows = new List<UIFlowController>();

            var appController = AppController.Instance;
            var firstLaunch = appController.IsFirstLaunch();
            var onboardingRequired = appController.IsOnboardingRequired();
            var agePromptRequired = appController.IsDateOfBirthRequired();
            var genderPromptRequired = appController.IsGenderRequired();
            var themeSelectRequired = appController.IsThemeSelectRequired();

            var controllers = UIControllerLibrary.Instance;

            // The cast throws InvalidCastException if the library entry holds a different
            // controller type.
            var onboardingFlowController = (OnboardingFlowController)controllers.Onboarding_EN.Controller;
            // Runs on every call, whichever branch is taken below.
            onboardingFlowController.micPermissions.AddObserver();
            if (firstLaunch)
            {
                // replay tutorial or do permissions request
                if(onboardingRequired)
                    flows.Add(onboardingFlowController);
                else
                    flows.Add(onboardingFlowController.micPermissions);
                // if we have updates to DoB or Gender, then create an Update Personal Info flow before main menu activated
                if (agePromptRequired || genderPromptRequired)
                {
                    var updateFlow = (UpdatePersonalInformationFlowController)controllers.UpdatePersonalInformation.Controller;
                    // Cleared before any AddSubFlow, so the update flow holds only the sub-flows
                    // chosen by this call's age and gender checks.
                    updateFlow.ClearSubFlows();
                    if (agePromptRequired)
                    {
                        var dobFlow = (DateOfBirthFlowController)controllers.DateOfBirth.Controller;
                        dobFlow.shouldUseNavBar = false;

                        // Added before gender, so DoB comes first among the update flow's
                        // sub-flows.
                        updateFlow.AddSubFlow(dobFlow);                        
                    }
                    if(genderPromptRequired)
                    {
                        var genderFlow = (GenderFlowController)controllers.Gender.Controller;
                        genderFlow.shouldUseNavBar = false;
                        updateFlow.AddSubFlow(genderFlow);
                    }
                    flows.Add(updateFlow);
                }
            }
            else
            {
                flows.Add(onboardingFlowController.micPermissions);
            }

            // cinema selection
            if (themeSelectRequired)
            {
                var cinimaSelectController = (CinemaSelectFlowController)controllers.CinemaSelect.Controller;
                // Set on the shared controller instance, so the flag stays true for later runs of
                // that flow as well.
                cinimaSelectController.clearNavBarOnRun = true;
                flows.Add(cinimaSelectController);
            }          
            return flows;
        }
    }

    public class StartupFlowBETA
    {
        /// <summary>
        /// Unlike ALPHA, this makes no age, gender or theme checks. A first launch gets the full CN
        /// onboarding, and every other launch gets only its mic-permission flow.
        /// </summary>
        public static List<UIFlowController> GetFlows()
        {
            List<UIFlowController> flows = new List<UIFlowController>();

            var appController = AppController.Instance;
            var firstLaunch = appController.IsFirstLaunch();

            var controllers = UIControllerLibrary.Instance;

            var onboardingFlowController = (Onboarding.CN.OnboardingFlowController)controllers.Onboarding_CN.Controller;
            onboardingFlowController.micPermissions.AddObserver();
            if (firstLaunch)
            {
                flows.Add(onboardingFlowController);
            }
            else
            {
                flows.Add(onboardingFlowController.micPermissions);
            }
            return flows;
        }
    }
}
