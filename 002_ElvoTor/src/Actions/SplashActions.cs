/*
 * Shows the splash view as a dialog, then reports its outcome from the SplashResultParameter found
 * in the parameter store.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Parameters.Splash;
using ElvoTor.Types.Splash;
using ElvoTor.Views.General;

namespace ElvoTor.Actions
{
    public class SplashActions : ActionsBase, ISplashActions
    {
        public SplashActions() : base()
        {
        }

        public SplashResult ShowSplashScreen()
        {
            LogManager.LogTechnical("Showing Splash Screen");

            ViewManager.ShowViewDialog<ViewSplash>(ViewsIDs.General.GeneralViewsIDs.SECViewSplash);

            // If no result parameter exists after the dialog, the method returns
            // SplashResult.Error and reads nothing from the store.
            if (!ParameterManager.ExistsParameter<SplashResultParameter>())
            {
                LogManager.LogTechnical("Splash results not found");
                return SplashResult.Error;
            }

            var parameter = ParameterManager.GetParameter<SplashResultParameter>();

            LogManager.LogTechnical("Splash result: " + parameter.Result.ToString());

            return parameter.Result;
        }
    }
}
