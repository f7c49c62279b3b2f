using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace RemoteTestRunner.Tests
{
    [TestClass]
    public class RunTestTest : FolderTest
    {
        [TestMethod]
        public void TestMethodsListsTheTestClassesAndTheirMethods()
        {
            var testId = TestFolder.AddCatalogueEntry(TestFolder.DiagnosisAssembly, null);

            var testClasses = TestFolder.Client().GetTestMethods(testId);

            var clean = testClasses.Single(c => c.Name == "DataDrivenSampleClean");
            CollectionAssert.AreEqual(new[] { "TestMethod1_Clean", "TestMethod2_Clean" }, clean.TestMethods.Select(m => m.Name).ToArray());
            Assert.IsTrue(testClasses.Any(c => c.Name == "TestMethodHelperTest"));
        }

        [TestMethod]
        public void RunTestKeepsTheResultsAndFetchesTheDataSource()
        {
            // The diagnosis config, with one more data source whose DDTCB: base URI is fetched.
            var source = Path.Combine(Folder.Path, "source.xls");
            var fetched = Path.Combine(Folder.Path, "fetched.xls");
            File.WriteAllText(source, "rows");
            var config = XDocument.Load(TestFolder.DiagnosisAssembly + ".config");
            config.Root.Element("connectionStrings").Add(new XElement("add", new XAttribute("name", "Fetched"),
                new XAttribute("connectionString", "Data Source=" + fetched), new XAttribute("providerName", "x")));
            config.Root.Element("microsoft.visualstudio.testtools").Element("dataSources").Add(new XElement("add",
                new XAttribute("name", "FetchedSource"), new XAttribute("connectionString", "Fetched"), new XAttribute("dataTableName", "Sheet1")));
            config.Root.Add(new XElement("appSettings", new XElement("add",
                new XAttribute("key", "DDTCB:Fetched"), new XAttribute("value", new Uri(source).AbsoluteUri))));
            var configPath = Path.Combine(Folder.Path, "diagnosis.config");
            config.Save(configPath);
            var testId = TestFolder.AddCatalogueEntry(TestFolder.DiagnosisAssembly, configPath);

            var summary = TestFolder.Client().RunTest(testId, new List<string> { "TestMethod1_Clean" }, 300);

            Assert.IsFalse(string.IsNullOrEmpty(summary.TestRunId));
            var runFolder = Path.GetDirectoryName(summary.Path);
            Assert.AreEqual(Folder.Path, Path.GetDirectoryName(runFolder));
            Assert.AreEqual(0, Directory.GetDirectories(runFolder).Length);
            var kept = Directory.GetFiles(runFolder).Select(Path.GetFileName).ToList();
            Assert.IsTrue(kept.Remove(Path.GetFileName(summary.Path)));
            Assert.AreEqual(2, kept.Count(f => f.EndsWith(".MultiAssertOutput.xml")));
            Assert.AreEqual(2, kept.Count);
            Assert.AreEqual("rows", File.ReadAllText(fetched));
        }

        [TestMethod]
        public void HistoryGivesTheRunsResultsAndDeletesThem()
        {
            var testId = TestFolder.AddCatalogueEntry(TestFolder.DiagnosisAssembly, TestFolder.DiagnosisAssembly + ".config");
            var client = TestFolder.Client();
            client.RunTest(testId, new List<string> { "DataDrivenSampleClean.TestMethod1_Clean", "RemoteTestRunner.RTRDiagnosisTests.DataDrivenSample.TestMethod1" }, 300);

            var history = client.GetTestResultHistory(testId);
            var result = client.GetTestResult(history.Single().Path);

            Assert.AreEqual("Failed", result.Outcome);
            // vstest counts each data-driven test once and each of its rows once more.
            Assert.AreEqual(4, result.TotalFailed);
            Assert.AreEqual(3, result.TotalPassed);
            var clean = result.TestResults.Single(r => r.MethodName == "TestMethod1_Clean");
            Assert.IsTrue(clean.IsDataDriven);
            Assert.AreEqual(2, clean.DataDrivenResults.Count(r => r.Passed));
            // Each row of the sample fails once, at the end, for its repeated assert names.
            var sample = result.TestResults.Single(r => r.MethodName == "TestMethod1");
            Assert.AreEqual("DataDrivenSample", sample.ClassName.Split('.').Last());
            Assert.IsTrue(sample.DataDrivenResults.All(r => r.Outcome == "Failed" && r.Message.EndsWith("assert(s) failed.")));
            Assert.AreEqual(3, sample.DataDrivenResults.Count);
            Assert.AreEqual(2, result.MultiAssertResults.Count);
            StringAssert.Contains(result.MultiAssertReport, "<h2>Test Class: DataDrivenSample</h2>");
            StringAssert.Contains(result.MultiAssertReport, "<td>Assert names must be unique within a test method.");

            client.DeleteTestResultHistoryItems(history);

            Assert.IsFalse(Directory.Exists(Path.GetDirectoryName(history[0].Path)));
            Assert.AreEqual(0, client.GetTestResultHistory(testId).Count);
        }

        [TestMethod]
        public void FailedRowWithoutStackTraceIsRead()
        {
            var path = Path.Combine(Folder.Path, "run.trx");
            File.WriteAllText(path, "<TestRun id='r' name='n' xmlns='http://microsoft.com/schemas/VisualStudio/TeamTest/2006'><Times start='2026-01-01'/>" +
                "<ResultSummary outcome='Failed'><Counters total='1' executed='1' passed='0' failed='1' timeout='0' inconclusive='0'/></ResultSummary>" +
                "<TestDefinitions><UnitTest id='t'><TestMethod name='M' className='C'/></UnitTest></TestDefinitions><Results>" +
                "<UnitTestResult testId='t' outcome='Failed' resultType='DataDrivenTest'><InnerResults><UnitTestResult outcome='Failed'>" +
                "<Output><ErrorInfo><Message>Row failed</Message></ErrorInfo></Output></UnitTestResult></InnerResults></UnitTestResult></Results></TestRun>");

            var row = TestFolder.Client().GetTestResult(path).TestResults.Single().DataDrivenResults.Single();

            Assert.AreEqual("Row failed", row.Message);
            Assert.AreEqual(string.Empty, row.StackTrace);
        }

        [TestMethod]
        public void PathsOutsideTheWorkingFolderAreRefused()
        {
            var outside = Path.Combine(Path.GetTempPath(), "elsewhere", "run.trx");
            var client = TestFolder.Client();

            AssertThrows<ArgumentException>(() => client.GetTestResult(outside));
            AssertThrows<ArgumentException>(() => client.DeleteTestResultHistoryItems(
                new List<BusinessLogic.TestResultSummary> { new BusinessLogic.TestResultSummary { Path = outside } }));
        }

        [TestMethod]
        [ExpectedException(typeof(TimeoutException))]
        public void RunPastItsTimeoutEndsInTimeoutException()
        {
            var testId = TestFolder.AddCatalogueEntry(TestFolder.DiagnosisAssembly, null);

            TestFolder.Client().RunTest(testId, new List<string> { "TestMethod1_Clean" }, 0);
        }

        private static void AssertThrows<T>(Action action) where T : Exception
        {
            try
            {
                action();
            }
            catch (T)
            {
                return;
            }
            Assert.Fail("Expected " + typeof(T).Name);
        }
    }
}
