using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RemoteTestRunner.BusinessLogic;

namespace RemoteTestRunner.Tests
{
    [TestClass]
    public class SettingsTest
    {
        [TestMethod]
        public void ActivationUrlParametersOverrideSettings()
        {
            // RtrSettings reads the activation URL once, in its static constructor, so it is read
            // in a fresh AppDomain started after the variable is set.
            Environment.SetEnvironmentVariable("RTR_ACTIVATION_URI",
                "http://deploy.example/RTR.application?UseRunnerService=true&DataPath=Other.xml&RunnerServiceUrl=http%3a%2f%2flocalhost%3a1234%2fService.svc");
            var domain = AppDomain.CreateDomain("settings", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(ReadSettings);
                Assert.AreEqual(true, domain.GetData("UseRunnerService"));
                Assert.AreEqual(System.IO.Path.GetFullPath("Other.xml"), domain.GetData("DataPath"));
                Assert.AreEqual("http://localhost:1234/Service.svc", domain.GetData("RunnerServiceUrl"));
            }
            finally
            {
                AppDomain.Unload(domain);
                Environment.SetEnvironmentVariable("RTR_ACTIVATION_URI", null);
            }
        }

        private static void ReadSettings()
        {
            AppDomain.CurrentDomain.SetData("UseRunnerService", RtrSettings.UseRunnerService);
            AppDomain.CurrentDomain.SetData("DataPath", RtrSettings.DataPath);
            AppDomain.CurrentDomain.SetData("RunnerServiceUrl", RtrSettings.RunnerServiceUrl);
        }
    }
}
