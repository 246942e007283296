using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.Splash;

namespace ElvoTor.Parameters.Splash
{
    /// <summary>
    /// Result left by the splash screen.
    /// </summary>
    public class SplashResultParameter : ParameterBase
    {
        public SplashResultParameter(SplashResult result)
        {
            Result = result;
        }

        public SplashResult Result { get; private set; }
    }
}
