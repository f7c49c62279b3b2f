using System;
using System.Data;
using System.IO;
using RemoteTestRunner.BusinessLogic;
using RemoteTestRunner.ServiceFacade;
using RemoteTestRunner.WCFService;

namespace RemoteTestRunner.Tests
{
    /// <summary>
    /// A data file and working folder of the test's own, set through RtrSettings' setters.
    /// </summary>
    internal sealed class TestFolder : IDisposable
    {
        public TestFolder()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "rtr-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
            RtrSettings.DataPath = System.IO.Path.Combine(Path, "RTR.xml");
            RtrSettings.WorkingFolder = Path;
        }

        public string Path { get; private set; }

        public static IRTRService Client()
        {
            return ServiceFactory.GetServiceObject(ServiceType.ClientService);
        }

        /// <summary>
        /// Registers a test under a new project the way a client does, through GetTestData and
        /// SaveTestData, and returns the test's ID.
        /// </summary>
        public static int AddCatalogueEntry(string assemblyPath, string configPath)
        {
            var client = Client();
            var data = client.GetTestData();
            var project = data.Tables["Project"].Rows.Add(null, "Diagnosis");
            var test = data.Tables["Test"].Rows.Add(null, project["ID"], "Samples", assemblyPath, configPath,
                "tester", DateTime.Now, "tester", DateTime.Now);
            client.SaveTestData(data);
            return (int)test["ID"];
        }

        public void Dispose()
        {
            Directory.Delete(Path, true);
        }
    }
}
