using System;
using System.Configuration;
using System.ServiceModel;
using System.Threading;
using RemoteTestRunner.BusinessLogic;

namespace RemoteTestRunner.WCFService.Host
{
    /// <summary>
    /// Hosts RTRService at RtrSettings.RunnerServiceUrl until the process is stopped.
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            // Mono ignores userSettings in a .config, so the settings come from appSettings, set for
            // this run only.
            var appSettings = ConfigurationManager.AppSettings;
            RtrSettings.DataPath = appSettings["DataPath"];
            RtrSettings.WorkingFolder = appSettings["WorkingFolder"];
            RtrSettings.MSTestPath = appSettings["MSTestPath"];
            RtrSettings.RunnerServiceUrl = appSettings["RunnerServiceUrl"];

            var host = new ServiceHost(typeof(RTRService));
            host.AddServiceEndpoint(typeof(IRTRService), new BasicHttpBinding(), RtrSettings.RunnerServiceUrl);
            host.Open();
            Console.WriteLine("RTRService is listening at " + RtrSettings.RunnerServiceUrl);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
