using System;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RemoteTestRunner.BusinessLogic;
using RemoteTestRunner.ServiceFacade;
using RemoteTestRunner.WCFService;

namespace RemoteTestRunner.Tests
{
    /// <summary>
    /// A data file and working folder of the test's own, set through RtrSettings' setters.
    /// </summary>
    public sealed class TestFolder : IDisposable
    {
        public TestFolder()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "rtr-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
            RtrSettings.DataPath = System.IO.Path.Combine(Path, "RTR.xml");
            RtrSettings.WorkingFolder = Path;
            RtrSettings.MSTestPath = FromRoot("stubs", "MSTest");
        }

        /// <summary>
        /// The diagnosis assembly, built in the same configuration as this one.
        /// </summary>
        public static string DiagnosisAssembly
        {
            get { return FromRoot("RemoteTestRunner.RTRDiagnosisTests", "bin", Configuration, "net48", "RemoteTestRunner.RTRDiagnosisTests.dll"); }
        }

        /// <summary>
        /// The build configuration of this assembly, such as Debug.
        /// </summary>
        public static string Configuration
        {
            get { return new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name; }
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

        public static string FromRoot(params string[] parts)
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(System.IO.Path.Combine(root, "RemoteTestRunner.sln")))
            {
                root = System.IO.Path.GetDirectoryName(root.TrimEnd('/'));
            }
            return System.IO.Path.Combine(root, System.IO.Path.Combine(parts));
        }

        public void Dispose()
        {
            Directory.Delete(Path, true);
        }
    }

    /// <summary>
    /// Gives each test of a class a TestFolder of its own.
    /// </summary>
    public abstract class FolderTest
    {
        protected TestFolder Folder { get; private set; }

        [TestInitialize]
        public void UseOwnDataFile()
        {
            Folder = new TestFolder();
        }

        [TestCleanup]
        public void RemoveDataFile()
        {
            Folder.Dispose();
        }
    }
}
