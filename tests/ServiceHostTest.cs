using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RemoteTestRunner.ServiceFacade;

namespace RemoteTestRunner.Tests
{
    [TestClass]
    public class ServiceHostTest
    {
        [TestMethod]
        public void ServiceAnswersWithTheHostsData()
        {
            using (var folder = new TestFolder())
            {
                var testId = TestFolder.AddCatalogueEntry("/x/Tests.dll", null);
                // The host as the README starts it, with its config pointed at this test's data
                // file and a free loopback port.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                var url = "http://localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/Service.svc";
                listener.Stop();
                var hostFolder = Path.Combine(folder.Path, "host");
                Directory.CreateDirectory(hostFolder);
                foreach (var file in Directory.GetFiles(TestFolder.FromRoot("RemoteTestRunner.WCFService.Host", "bin", TestFolder.Configuration, "net48")))
                {
                    File.Copy(file, Path.Combine(hostFolder, Path.GetFileName(file)));
                }
                var host = Path.Combine(hostFolder, "RemoteTestRunner.WCFService.Host.exe");
                var config = XDocument.Load(host + ".config");
                var appSettings = config.Root.Element("appSettings").Elements().ToDictionary(e => (string)e.Attribute("key"));
                appSettings["DataPath"].SetAttributeValue("value", Path.Combine(folder.Path, "RTR.xml"));
                appSettings["RunnerServiceUrl"].SetAttributeValue("value", url);
                config.Save(host + ".config");
                var process = Process.Start(new ProcessStartInfo("mono", "\"" + host + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    WorkingDirectory = TestFolder.FromRoot()
                });
                try
                {
                    StringAssert.StartsWith(process.StandardOutput.ReadLine(), "RTRService is listening at");
                    var service = ServiceFactory.GetServiceObject(url, 60);

                    Assert.AreEqual("Diagnosis", service.GetTestProjects().Rows[0]["Name"]);
                    Assert.AreEqual("Samples", service.GetTests().Rows[0]["Name"]);
                    Assert.AreEqual("/x/Tests.dll", service.GetTestRow(testId).AssemblyPath);
                    var data = service.GetTestData();
                    data.Tables["Project"].Rows.Add(null, "Added");
                    service.SaveTestData(data);

                    Assert.AreEqual(2, TestFolder.Client().GetTestProjects().Rows.Count);
                }
                finally
                {
                    process.Kill();
                    process.WaitForExit();
                }
            }
        }
    }
}
