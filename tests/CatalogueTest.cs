using System;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace RemoteTestRunner.Tests
{
    [TestClass]
    public class CatalogueTest : FolderTest
    {
        [TestMethod]
        public void SavedTestDataIsReadBackFromTheDataFile()
        {
            var testId = TestFolder.AddCatalogueEntry("/x/Tests.dll", "/x/Tests.dll.config");

            var client = TestFolder.Client();
            Assert.AreEqual("Diagnosis", client.GetTestProjects().Rows[0]["Name"]);
            Assert.AreEqual(1, client.GetTests().Rows.Count);
            var test = client.GetTestRow(testId);
            Assert.AreEqual("Samples", test.Name);
            Assert.AreEqual("/x/Tests.dll", test.AssemblyPath);
            Assert.AreEqual("/x/Tests.dll.config", test.ConfigPath);
            Assert.AreEqual(DateTime.Today, test.CreatedDate.Date);
        }

        [TestMethod]
        public void UnknownTestIdGivesNull()
        {
            TestFolder.AddCatalogueEntry("/x/Tests.dll", null);

            Assert.IsNull(TestFolder.Client().GetTestRow(99));
        }

        [TestMethod]
        public void DeletedTestIsGoneFromTheDataFile()
        {
            var testId = TestFolder.AddCatalogueEntry("/x/Tests.dll", null);

            TestFolder.Client().DeleteTest(testId);

            Assert.IsNull(TestFolder.Client().GetTestRow(testId));
            Assert.AreEqual(0, TestFolder.Client().GetTestData().Tables["Test"].Rows.Count);
        }

        [TestMethod]
        public void AddTestRegistersATestUnderTheProject()
        {
            var firstId = TestFolder.AddCatalogueEntry("/x/Tests.dll", null);
            var projectId = TestFolder.Client().GetTestRow(firstId).ProjectId;

            var testId = TestFolder.Client().AddTest(projectId, "Added");

            var test = TestFolder.Client().GetTestRow(testId);
            Assert.AreNotEqual(firstId, testId);
            Assert.AreEqual("Added", test.Name);
            Assert.AreEqual(projectId, test.ProjectId);
            Assert.AreEqual(Environment.UserName, test.CreatedBy);
            Assert.AreEqual(Environment.UserName, test.ModifiedBy);
            Assert.IsTrue(DateTime.Now - test.ModifiedDate < TimeSpan.FromMinutes(1));
        }

        [TestMethod]
        [ExpectedException(typeof(ArgumentOutOfRangeException))]
        public void AddTestToAnUnknownProjectFails()
        {
            TestFolder.Client().AddTest(42, "Orphan");
        }

        [TestMethod]
        public void DataSourcesComeFromTheTestConfig()
        {
            var configPath = Path.Combine(Folder.Path, "Tests.dll.config");
            File.WriteAllText(configPath,
                "<configuration><configSections><section name='microsoft.visualstudio.testtools' type='x'/></configSections>" +
                "<connectionStrings><add name='Conn' connectionString='Data Source=/data/rows.xml;Extended Properties=x' providerName='p'/></connectionStrings>" +
                "<appSettings><add key='DDTCB:Conn' value='file:///shared/rows.xml'/></appSettings>" +
                "<microsoft.visualstudio.testtools><dataSources>" +
                "<add name='Rows' connectionString='Conn' dataTableName='Row' dataAccessMethod='Sequential'/>" +
                "</dataSources></microsoft.visualstudio.testtools></configuration>");

            var dataSource = TestFolder.Client().GetDataSources(configPath).Single();

            Assert.AreEqual("Rows", dataSource.Name);
            Assert.AreEqual("Conn", dataSource.ConnectionStringName);
            Assert.AreEqual("Row", dataSource.DataTableName);
            Assert.AreEqual("Sequential", dataSource.DataAccessMethod);
            Assert.AreEqual("/data/rows.xml", dataSource.DataSourcePath);
            Assert.AreEqual("file:///shared/rows.xml", dataSource.DataSourceBaseUri);
        }

        [TestMethod]
        public void MissingConfigFileGivesNoDataSources()
        {
            Assert.AreEqual(0, TestFolder.Client().GetDataSources(Path.Combine(Folder.Path, "none.config")).Count);
        }
    }
}
