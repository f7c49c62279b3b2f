// Stand-in for ClickOnce's System.Deployment.Application.ApplicationDeployment, which Mono's
// System.Deployment.dll lacks. It is compiled into RemoteTestRunner.BusinessLogic in place of that
// reference. The application counts as network-deployed when the environment variable
// RTR_ACTIVATION_URI holds an activation URL, and ActivationUri is that URL.
namespace System.Deployment.Application
{
    internal class ApplicationDeployment
    {
        private const string ActivationUriVariable = "RTR_ACTIVATION_URI";

        private ApplicationDeployment(Uri activationUri)
        {
            ActivationUri = activationUri;
        }

        public static bool IsNetworkDeployed
        {
            get { return !string.IsNullOrEmpty(Environment.GetEnvironmentVariable(ActivationUriVariable)); }
        }

        public static ApplicationDeployment CurrentDeployment
        {
            get { return new ApplicationDeployment(new Uri(Environment.GetEnvironmentVariable(ActivationUriVariable))); }
        }

        public Uri ActivationUri { get; private set; }
    }
}
