/*
 * Implements the test-runner service operations. Test and project records are read and saved
 * through a DataAccess object created on first use, data-source settings are read from a test's
 * config file, and test classes and methods are found by reflecting over the test assembly.
 * RunTest copies the assembly folder into a timestamped run folder under WorkingFolder and
 * launches MSTest with a timeout. It then parses the .trx results with XPath in the TeamTest 2006
 * namespace and shrinks the run folder to just the results and multi-assert files. History and
 * result calls read those folders back, and any path a caller supplies is checked against
 * WorkingFolder before it is read or deleted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Xsl;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RemoteTestRunner.BusinessLogic.Properties;
using RemoteTestRunner.DataAccess;
using RemoteTestRunner.WCFService;

namespace RemoteTestRunner.BusinessLogic
{
    /// <summary>
    /// Every public operation of IRTRService lives here. ParseTestResultsSummary and
    /// ParseTestResults are extra public helpers that are not part of the contract.
    /// </summary>
    public class RtrLib : IRTRService
    {
        #region properties

        /// <summary>
        /// File-name ending that marks multi-assert output files. ParseTestResults attaches every
        /// file with this ending in the .trx folder, and RunTest keeps those files when it clears
        /// the run folder.
        /// </summary>
        const string MultiAssertFileSuffix = ".MultiAssertOutput.xml";

        private DataAccess.DataAccess _dataAccess;
        /// <summary>
        /// Created from RtrSettings.DataPath on first read, then reused, so every operation on one
        /// RtrLib instance works through the same DataAccess object.
        /// </summary>
        public DataAccess.DataAccess DataAccess
        {
            get
            {
                if (this._dataAccess == null) _dataAccess = new DataAccess.DataAccess(RtrSettings.DataPath);
                return _dataAccess;
            }
            private set { this._dataAccess = value; }
        }
        #endregion

        #region static email method

        /// <summary>
        /// Opens the default mail handler with a mailto link. Only the subject is URL-encoded here,
        /// so the body must arrive already escaped, as the TestResult overload prepares it.
        /// </summary>
        public static void StartEmail(string subject, string messageBody)
        {
            Process.Start(string.Format("mailto:?subject={0}&body={1}", HttpUtility.UrlPathEncode(subject), messageBody));
        }

        /// <summary>
        /// Builds a summary mail from a parsed TestResult: counters and run name first, then each
        /// non-passing test and each failed data-driven row, with %0A standing for escaped line
        /// breaks in the mailto body.
        /// </summary>
        public static void StartEmail(TestResult testResult)
        {
            string subject = "Service Level Test Notification [{0}]";
            // Placeholders {0} to {5} take the six counters in the order passed below, and {6}
            // takes the run name. Each %0A%0A gives a line break followed by an empty line.
            string messageBody = "Test Run: {6}%0ATotal: {0}  Executed: {1}  Passed: {2}  Failed: {3}  Timed Out: {4}  Inconclusive: {5} %0A%0A";
            messageBody = string.Format(messageBody, testResult.TotalCount, testResult.TotalExecuted, testResult.TotalPassed,
                                        testResult.TotalFailed, testResult.TotalTimedOut, testResult.TotalInconclusive,testResult.TestRunName);

            foreach (TestResultInfo testResultInfo in testResult.TestResults)
            {
                if (!testResultInfo.Passed)
                {
                    // Test text is escaped with EscapeDataString so characters such as & or #
                    // cannot end the body parameter early.
                    messageBody += Uri.EscapeDataString(testResultInfo.ToString()) + " %0A%0A";
                }
                if (testResultInfo.DataDrivenResults != null)
                {
                    // Rows are checked even when the parent test passed. itr counts every row, not
                    // only failed ones, so if rows 1 and 3 fail the lines read [row: 1] and [row:
                    // 3].
                    int itr = 0;
                    foreach (var dataDrivenResult in testResultInfo.DataDrivenResults)
                    {
                        itr++;
                        if (!dataDrivenResult.Passed) messageBody += string.Format("     ==> [row: {0}]",itr) + Uri.EscapeDataString(dataDrivenResult.ToString()) + " %0A%0A";
                    }
                }
            }

            // The subject depends on the run outcome string. Completed gives Passed, any other
            // outcome with TotalCount above 0 gives Failed, and TotalCount 0 gives No Tests Run.
            if (testResult.Outcome == "Completed")
            {
                subject=string.Format(subject,"Passed");
            }
            else if (testResult.TotalCount > 0)
            {
                subject = string.Format(subject, "Failed");
            }
            else
            {
                subject = string.Format(subject, "No Tests Run");
            }

            StartEmail(subject, messageBody);
        }

        #endregion

        #region public methods

        /// <summary>
        /// This method and the next two pass straight through to DataAccess, with no filtering or
        /// checks.
        /// </summary>
        public DataTable GetTestProjects()
        {
            return DataAccess.GetProjects();
        }

        public void DeleteTest(int testId)
        {
            DataAccess.DeleteTest(testId);
        }

        public DataTable GetTests()
        {
            return DataAccess.GetTests();
        }

        /// <summary>
        /// Gets a test data row and populates a TestInfo object with the results.
        /// </summary>
        /// <param name="testId">Id of the test to retrieve data for.</param>
        /// <returns>Tests information in a TestInfo object.</returns>
        public TestInfo GetTestRow(int testId)
        {
            // When DataAccess returns no row, the method returns null rather than throwing.
            var datarow = this.DataAccess.GetTestRow(testId);
            if (datarow != null)
            {
                // Columns are read by name. ID and ProjectID are unboxed as int, so they must hold
                // int values.
                var testInfo = new TestInfo()
                {
                    Id = (int)datarow["ID"],
                    ProjectId = (int)datarow["ProjectID"],
                    Name = datarow["Name"].ToString(),
                    AssemblyPath = datarow["AssemblyPath"].ToString(),
                    ConfigPath = datarow["ConfigPath"].ToString(),
                    CreatedBy = datarow["CreatedBy"].ToString(),
                    CreatedDate = DateTime.Parse(datarow["CreatedDate"].ToString()),
                    ModifiedBy = datarow["ModifiedBy"].ToString(),
                    ModifiedDate = DateTime.Parse(datarow["ModifiedDate"].ToString())
                };

                return testInfo;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Collects one DataSourceInfo per add element under
        /// microsoft.visualstudio.testtools/dataSources in the given config file. A missing file
        /// gives an empty list rather than an error.
        /// </summary>
        public List<DataSourceInfo> GetDataSources(string appConfigPath)
        {
            var dataSources = new List<DataSourceInfo>();

            if (File.Exists(appConfigPath))
            {
                var doc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched while loading.
                doc.XmlResolver = null;
                doc.Load(appConfigPath);

                var nodes = doc.SelectNodes("/configuration/microsoft.visualstudio.testtools/dataSources/add");

                foreach (XmlNode node in nodes)
                {
                    // The data source's connectionString attribute names an entry under
                    // connectionStrings. DataSourcePath is then taken from the DataSource setting
                    // of that entry's own connection string.
                    var connectionStringNode =
                        doc.SelectSingleNode(string.Format("/configuration/connectionStrings/add[@name='{0}']",
                                                           node.Attributes.GetNamedItem("connectionString").Value));
                    var dataSourceInfo = new DataSourceInfo()
                    {
                        Name = Utilities.GetAttributeValue(node.Attributes, "name"),
                        DataSourcePath =
                            Utilities.GetConnectionStringSetting(
                                Utilities.GetAttributeValue(connectionStringNode.Attributes, "connectionString"),
                                ConnectionStringSetting.DataSource),
                        ConnectionStringName = Utilities.GetAttributeValue(node.Attributes, "connectionString"),
                        DataTableName = Utilities.GetAttributeValue(node.Attributes, "dataTableName"),
                        DataAccessMethod = Utilities.GetAttributeValue(node.Attributes, "dataAccessMethod"),
                    };

                    // An optional appSettings key formed from DDTCB: plus the connection-string
                    // name, for example DDTCB:MyData, supplies DataSourceBaseUri. RunTest
                    // downloads that URI to DataSourcePath before running.
                    var dataSourceBase = doc.SelectSingleNode(string.Format("/configuration/appSettings/add[@key='{0}']", "DDTCB:" + dataSourceInfo.ConnectionStringName));
                    if (dataSourceBase != null) dataSourceInfo.DataSourceBaseUri = Utilities.GetAttributeValue(dataSourceBase.Attributes, "value");

                    dataSources.Add(dataSourceInfo);
                }
            }
            return dataSources;
        }

        public DataSet GetTestData()
        {
            return DataAccess.GetTestData();
        }

        public void SaveTestData(DataSet dataSet)
        {
            DataAccess.SaveTestData(dataSet);
        }

        /// <summary>
        /// Reads only the run name, start time and run id from a .trx file, which is enough for
        /// history lists.
        /// </summary>
        public TestResultSummary ParseTestResultsSummary(string testResultsPath)
        {
            var result = new TestResultSummary();
            XmlNamespaceManager manager;
            // this is super hacky, but not worried too much about verifying the schema for this XML file. Just parsing the data out of it.
            var doc = GetTestResultXmlDocument(testResultsPath, out manager);
            // Returns null when no root TestRun element exists in the TeamTest 2006 namespace, for
            // example a .trx written with another namespace.
            if (doc.SelectSingleNode("ns:TestRun", manager) == null) return null;
            result.Path = testResultsPath;
            result.TestRunName = doc.SelectSingleNode("ns:TestRun", manager).Attributes["name"].Value;
            result.TestStartTime = DateTime.Parse(doc.SelectSingleNode("ns:TestRun/ns:Times", manager).Attributes["start"].Value);
            result.TestRunId = doc.SelectSingleNode("ns:TestRun", manager).Attributes["id"].Value;
            return result;
        }

        /// <summary>
        /// Builds the full TestResult. Run-level counters come from ResultSummary, each
        /// UnitTestResult becomes a TestResultInfo named through TestDefinitions, and every
        /// multi-assert file beside the .trx is attached and listed in the XSL report.
        /// </summary>
        public TestResult ParseTestResults(string testResultsPath)
        {
            var testResult = new TestResult();
            XmlNamespaceManager manager;
            var doc = GetTestResultXmlDocument(testResultsPath,out manager);
            if (doc.SelectSingleNode("ns:TestRun",manager)==null)return null;
            testResult.Path = testResultsPath;
            // Multi-assert files are matched by suffix in the .trx file's own folder, so only
            // files from that run folder are attached, each read fully into memory.
            var multiAssertPath = new List<string>(Directory.GetFiles(Path.GetDirectoryName(testResult.Path), "*"+MultiAssertFileSuffix));
            multiAssertPath.ForEach(file => { var multiResult = new TestResultMultiAssertResult(); multiResult.FileName = file; multiResult.FileContents = File.ReadAllText(file); testResult.MultiAssertResults.Add(multiResult); } );
            testResult.TestRunName = doc.SelectSingleNode("ns:TestRun", manager).Attributes["name"].Value;
            testResult.TestStartTime = DateTime.Parse(doc.SelectSingleNode("ns:TestRun/ns:Times", manager).Attributes["start"].Value);
            testResult.TestRunId = doc.SelectSingleNode("ns:TestRun", manager).Attributes["id"].Value;
            testResult.Outcome = doc.SelectSingleNode("ns:TestRun/ns:ResultSummary", manager).Attributes["outcome"].Value;
            // Each counter attribute must be present and numeric; otherwise the read or int.Parse
            // stops the parse with an exception.
            testResult.TotalCount = int.Parse(doc.SelectSingleNode("ns:TestRun/ns:ResultSummary/ns:Counters", manager).Attributes["total"].Value);
            testResult.TotalExecuted = int.Parse(doc.SelectSingleNode("ns:TestRun/ns:ResultSummary/ns:Counters", manager).Attributes["executed"].Value);
            testResult.TotalPassed = int.Parse(doc.SelectSingleNode("ns:TestRun/ns:ResultSummary/ns:Counters", manager).Attributes["passed"].Value);
            testResult.TotalFailed = int.Parse(doc.SelectSingleNode("ns:TestRun/ns:ResultSummary/ns:Counters", manager).Attributes["failed"].Value);
            testResult.TotalTimedOut = int.Parse(doc.SelectSingleNode("ns:TestRun/ns:ResultSummary/ns:Counters", manager).Attributes["timeout"].Value);
            testResult.TotalInconclusive = int.Parse(doc.SelectSingleNode("ns:TestRun/ns:ResultSummary/ns:Counters", manager).Attributes["inconclusive"].Value);

            var testResults = doc.SelectNodes("ns:TestRun/ns:Results/ns:UnitTestResult", manager);
            foreach (XmlNode node in testResults)
            {
                var result = new TestResultInfo();
                result.TestId = Utilities.GetAttributeValue(node.Attributes, "testId");
                result.ExecutionId = Utilities.GetAttributeValue(node.Attributes, "executionId");
                // A result counts as data-driven only when resultType is DataDrivenTest. Message
                // starts as the outcome text and is replaced below for data-driven results and for
                // failed ordinary tests.
                result.IsDataDriven = Utilities.GetAttributeValue(node.Attributes, "resultType") == "DataDrivenTest";
                result.Outcome = Utilities.GetAttributeValue(node.Attributes, "outcome");
                result.Message = result.Outcome;
                // The result's testId links it to its UnitTest definition, whose TestMethod
                // element supplies the method and class names.
                var testDefinition=doc.SelectSingleNode(string.Format("ns:TestRun/ns:TestDefinitions/ns:UnitTest[@id='{0}']/ns:TestMethod", result.TestId), manager);
                result.MethodName = Utilities.GetAttributeValue(testDefinition.Attributes, "name");
                result.ClassName = Utilities.GetAttributeValue(testDefinition.Attributes, "className");

                if (result.IsDataDriven)
                {
                    // Each inner UnitTestResult is one data row. Rows inherit the parent's class
                    // and method names, and only Failed rows get a message and stack trace.
                    var innerResults = node.SelectNodes("ns:InnerResults/ns:UnitTestResult", manager);
                    if (innerResults != null)
                    {
                        if (result.Outcome == "Passed")
                        {
                            result.Message="[Data-Driven Test - all tests passed.]";
                        }
                        else
                        {
                            result.Message="[Data-Driven Test - one or more tests failed.]";
                        }
                        
                        foreach (XmlNode innerResult in innerResults)
                        {
                            var dataDrivenResult = new TestResultInfo();
                            dataDrivenResult.TestId = Utilities.GetAttributeValue(innerResult.Attributes, "testId");
                            dataDrivenResult.ExecutionId = Utilities.GetAttributeValue(innerResult.Attributes, "executionId");
                            dataDrivenResult.Outcome = Utilities.GetAttributeValue(innerResult.Attributes, "outcome");
                            // resultType is read from the parent node, so every inner row is
                            // marked as data-driven.
                            dataDrivenResult.IsDataDriven = Utilities.GetAttributeValue(node.Attributes, "resultType") == "DataDrivenTest";
                            dataDrivenResult.ClassName = result.ClassName;
                            dataDrivenResult.MethodName = result.MethodName;
                            var outcome = Utilities.GetAttributeValue(innerResult.Attributes, "outcome");
                            if (outcome == "Failed")
                            {
                                dataDrivenResult.Message=innerResult.SelectSingleNode("ns:Output/ns:ErrorInfo/ns:Message", manager).InnerText;
                                var stackTraceNode=innerResult.SelectSingleNode("ns:Output/ns:ErrorInfo/ns:StackTrace", manager);
                                // A missing StackTrace element leaves an empty string rather than
                                // null.
                                dataDrivenResult.StackTrace=stackTraceNode!=null?stackTraceNode.InnerText:string.Empty;
                            }
                            result.DataDrivenResults.Add(dataDrivenResult);
                        }
                    }
                }
                else
                {
                    if (result.Outcome == "Failed")
                    {
                        // For an ordinary failed test, the ErrorInfo message replaces the outcome
                        // text. Other outcomes keep the outcome itself as their message.
                        result.Message = node.SelectSingleNode("ns:Output/ns:ErrorInfo/ns:Message", manager).InnerText;
                        var stackTraceNode=node.SelectSingleNode("ns:Output/ns:ErrorInfo/ns:StackTrace", manager);
                        if (stackTraceNode!=null) result.StackTrace=stackTraceNode.InnerText;
                        else result.StackTrace=string.Empty;
                    }
                }

                testResult.TestResults.Add(result);
            }
            // The report is built only after MultiAssertResults is filled, because the
            // transformation lists those file names.
            testResult.MultiAssertReport = ApplyXslTransformation(testResult);
            return testResult;
        }

        /// <summary>
        /// Lists the test classes and methods in a stored test's assembly. A class counts if it
        /// carries TestClassAttribute and a public method if it carries TestMethodAttribute, with
        /// inherited attributes included. A missing assembly file yields an empty list.
        /// </summary>
        public List<TestClass> GetTestMethods(int testId)
        {
            var testInfo = GetTestRow(testId);

            if (!File.Exists(testInfo.AssemblyPath))
                return new List<TestClass>();

            // LoadFrom loads the assembly into the current domain for execution, so it stays
            // loaded for the life of the process. GetTypes throws if any type in it cannot be
            // loaded.
            var assembly = Assembly.LoadFrom(testInfo.AssemblyPath);

            var tests = (from testClass in assembly.GetTypes()
                              where testClass.GetCustomAttributes(typeof (TestClassAttribute), true).Length > 0
                              select
                                  new TestClass
                                  {
                                      // Only the simple type name is kept, so two classes with the
                                      // same name in different namespaces appear as separate
                                      // entries with equal names.
                                      Name = testClass.Name,
                                      TestMethods = (from testMethod in testClass.GetMethods()
                                                     where
                                                         testMethod.GetCustomAttributes(typeof (TestMethodAttribute),
                                                                                        true).Length > 0
                                                     select new TestMethod() {Name = testMethod.Name}).ToList()
                                  }).ToList();

            return tests;
        }

        private Assembly CurrentDomain_ReflectionOnlyAssemblyResolve(object sender, ResolveEventArgs args)
        {
            return Assembly.ReflectionOnlyLoad(args.Name);
        }

        /// <summary>
        /// Runs MSTest against a copy of the test's assembly folder and returns the run summary.
        /// The order of steps matters: create the run folder, copy binaries, overwrite the config,
        /// download data sources, run, parse, then shrink the folder to its result files.
        /// </summary>
        public TestResultSummary RunTest(int testId, List<string> testsToRun, int timeoutSeconds)
        {
            string resultsPath=null;

            var testInfo = GetTestRow(testId);

            var project = this.DataAccess.GetProject(testInfo.ProjectId);

            var projectName = project["Name"].ToString();

            // The run folder is named project.test.MM-dd-yyyy_HH-mm-ss.fff under WorkingFolder.
            // The dot before the milliseconds is what lets GetTestResultHistory's pattern
            // project.test.*.* find it, so the two formats must stay in step.
            var runFolder = Path.Combine(RtrSettings.WorkingFolder, string.Format("{0}.{1}.{2}", projectName, testInfo.Name, DateTime.Now.ToString("MM-dd-yyyy_HH-mm-ss.fff")));
            Directory.CreateDirectory(runFolder);
            var testContainerPath = Path.Combine(runFolder, Path.GetFileName(testInfo.AssemblyPath));

            // The whole folder holding the assembly, subfolders included, is copied so
            // dependencies sit beside the test container that MSTest is pointed at.
            CopyFiles(new DirectoryInfo(Path.GetDirectoryName(testInfo.AssemblyPath)), new DirectoryInfo(runFolder));

            var testConfigPath = testContainerPath + ".config";

            // When a config path is set, that file is copied as the assembly name plus .config
            // beside the copied assembly, replacing any config copied with the binaries. A set
            // path that does not exist stops the run before MSTest starts.
            if (!string.IsNullOrEmpty(testInfo.ConfigPath))
            {
                if (File.Exists(testInfo.ConfigPath))
                {
                    File.Copy(testInfo.ConfigPath, testConfigPath, true);
                }
                else
                {
                    throw new FileNotFoundException("The specified configuration file: " + testInfo.ConfigPath +" could not be found.");
                }
            }

            // Data sources are read from the original config path. Each one with a base URI is
            // downloaded to its DataSourcePath, and one failed download aborts the run with a
            // WebException.
            if (File.Exists(testInfo.ConfigPath))
            {
                var dataSources = GetDataSources(testInfo.ConfigPath);
                if (dataSources!=null&&dataSources.Count>0)
                {
                    foreach (var dataSource in dataSources)
                    {
                        if (!string.IsNullOrEmpty(dataSource.DataSourceBaseUri))
                        {
                            if (!DownloadFile(dataSource.DataSourceBaseUri, dataSource.DataSourcePath))
                            {
                                throw new WebException("The data source: " + dataSource.DataSourceBaseUri + " could not be downloaded to: " + dataSource.DataSourcePath + ".");
                            }
                        }
                    }
                }
            }

            var filesToSave=new List<string>();

            // Results are named after the run folder, so folder X gives X.trx. The .trx path is
            // always the first file kept after the run.
            resultsPath = Path.Combine(runFolder, Path.GetFileName(runFolder) + ".trx");
            filesToSave.Add(resultsPath);
            var outputFilePath = Path.Combine(runFolder, Path.GetFileName(runFolder) + ".txt");
            var testSwitches = new StringBuilder();
            // Each selected test becomes a /test:"name" switch, with double quotes removed and
            // null treated as empty. An empty list adds no switches.
            testsToRun.ForEach(test => testSwitches.Append(" /test:\"" + (test ?? string.Empty).Replace("\"", string.Empty) + "\" "));
            var switches = string.Format("/nologo /testcontainer:\"{0}\" /resultsfile:\"{1}\" {3}", testContainerPath, resultsPath, outputFilePath, testSwitches.ToString());
            // MSTestPath comes from RtrSettings and the window is hidden, so nothing appears on
            // the machine running the tests.
            var process = Process.Start(new ProcessStartInfo(RtrSettings.MSTestPath, switches){WindowStyle = ProcessWindowStyle.Hidden});
            TestResult testResult=null;
            TestResultSummary testResultsSummary=null;
            // timeoutSeconds is turned into milliseconds for WaitForExit, so 600 waits 600000 ms.
            if (process.WaitForExit(timeoutSeconds*1000))
            {
                process.Dispose();
                try
                {
                    // Both parses read the same .trx. The summary is what is returned, while the
                    // full result is used here only to learn which multi-assert files to keep.
                    testResultsSummary = ParseTestResultsSummary(resultsPath);
                    testResult = ParseTestResults(resultsPath);
                }
                catch (FileNotFoundException ex)
                {
                    // A missing results file is rethrown with the expected path in the message,
                    // keeping the original exception as the inner one.
                    throw new FileNotFoundException("The test results file: "+resultsPath+" was not found.",ex);
                }
            }
            else
            {
                try
                {
                     // The process is killed on timeout. A failure to kill, for example because
                     // the process has just exited, is ignored so that the TimeoutException is
                     // still thrown.
                     process.Kill();
                }
                catch (Exception)
                {
                }
                process.Dispose();
                throw new TimeoutException("The tests have timed out during execution.  The tests were not completed.");
            }
            testResult.MultiAssertResults.ForEach(result => filesToSave.Add(result.FileName));
            // Copy the results to the run history folder.
            var runFolderBase = RtrSettings.WorkingFolder;
            // Kept files are first copied up into WorkingFolder itself because the run folder is
            // about to be deleted. File.Copy without overwrite throws if a file with that name
            // already exists there.
            for (int i = 0; i < filesToSave.Count; i++)
            {
                var dest = Path.Combine(runFolderBase, Path.GetFileName(filesToSave[i]));
                File.Copy(filesToSave[i], dest);
                filesToSave[i] = dest;
            }

            // The run folder is deleted and recreated empty, and the kept files are moved back
            // into it. A finished run folder therefore holds only the .trx and multi-assert files
            // that history and GetTestResult read.
            Directory.Delete(runFolder,true);
            Directory.CreateDirectory(runFolder);

            for (int i = 0; i < filesToSave.Count; i++)
            {
                var dest = Path.Combine(runFolder, Path.GetFileName(filesToSave[i]));
                File.Move(filesToSave[i], dest);
                filesToSave[i] = dest;
            }
            return testResultsSummary;
        }

        /// <summary>
        /// Builds one summary for each past run folder of this test under WorkingFolder, using the
        /// first .trx file in that folder. Folders without a .trx are skipped, and a file that
        /// throws while parsing is skipped silently.
        /// </summary>
        public List<TestResultSummary>  GetTestResultHistory(int testId)
        {
            var testInfo = GetTestRow(testId);
            var project = DataAccess.GetProject(testInfo.ProjectId);
            var projectName = project["Name"].ToString();
            // The pattern has the form project.test.*.*, matching the folder names RunTest creates
            // from the same project and test names.
            var filter = projectName + "." + testInfo.Name + ".*.*";
            var historyFolders = Directory.GetDirectories(RtrSettings.WorkingFolder, filter);
            var result=new List<TestResultSummary>();
            foreach (var historyFolder in historyFolders)
            {
                var resultFiles = Directory.GetFiles(historyFolder, "*.trx");
                if (resultFiles.Length>0)
                {
                    try
                    {
                        result.Add(ParseTestResultsSummary(resultFiles[0]));
                    }
                    catch (Exception )
                    {
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Rejects an empty path, or one outside WorkingFolder, before anything is parsed.
        /// </summary>
        public TestResult GetTestResult(string path)
        {
            if (string.IsNullOrEmpty(path) || !IsInWorkingFolder(path))
                throw new ArgumentException("The test results file must be located in the working folder.", "path");
            return ParseTestResults(path);
        }

        /// <summary>
        /// Appends a row to the tests table and saves it through DataAccess. The values are
        /// positional, so the table's column order decides where the project id, name, current user
        /// and current time land. The row's ID is read back after Save.
        /// </summary>
        public int AddTest(int projectId, string name)
        {
            DataAccess.GetProject(projectId);
            var tests = DataAccess.GetTests();
            var test = tests.Rows.Add(null, projectId, name, null, null,
                                      Environment.UserName, DateTime.Now, Environment.UserName, DateTime.Now);
            DataAccess.Save();
            return (int)test["ID"];
        }

        /// <summary>
        /// Deletes each item's whole run folder, taken as the folder holding its .trx path. The
        /// first item outside WorkingFolder stops the loop with an exception, and folders deleted
        /// before it stay deleted.
        /// </summary>
        public void DeleteTestResultHistoryItems(List<TestResultSummary> historyItemsToDelete)
        {
            foreach (TestResultSummary item in historyItemsToDelete)
            {
                var runFolder = string.IsNullOrEmpty(item.Path) ? null : Path.GetDirectoryName(item.Path);
                if (string.IsNullOrEmpty(runFolder) || !IsInWorkingFolder(runFolder))
                    throw new ArgumentException("The test result history item must be located in the working folder.", "historyItemsToDelete");
                Directory.Delete(runFolder,true);
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Compares full paths against the base folder with a trailing separator, so with
        /// WorkingFolder C:\RTR a path in C:\RTR2 does not match, and .. segments are resolved
        /// before the check. An empty setting means the current directory, and case is ignored.
        /// </summary>
        private static bool IsInWorkingFolder(string path)
        {
            var workingFolder = RtrSettings.WorkingFolder;
            var baseFolder = Path.GetFullPath(string.IsNullOrEmpty(workingFolder) ? "." : workingFolder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Loads a .trx file with entity resolution off and returns a manager binding prefix ns to
        /// the TeamTest 2006 namespace, which every XPath in the parse methods uses. A missing file
        /// surfaces as a FileNotFoundException from Load.
        /// </summary>
        XmlDocument GetTestResultXmlDocument(string testResultsPath,out XmlNamespaceManager nsm)
        {
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            nsm = new XmlNamespaceManager(doc.NameTable);
            nsm.AddNamespace("ns","http://microsoft.com/schemas/VisualStudio/TeamTest/2006");
            doc.Load(testResultsPath);
            return doc;
        }
        
        /// <summary>
        /// Runs the embedded MultiAssertReport.xsl over the list of multi-assert file names and
        /// returns the output as a string. XsltSettings(true, false) enables the document()
        /// function and leaves embedded script disabled.
        /// </summary>
        private string ApplyXslTransformation(TestResult testResult)
        {
            var settings = new XsltSettings(true, false);
            var transform = new XslCompiledTransform();
            string resourceTextData = GetResource("RemoteTestRunner.BusinessLogic.MultiAssertReport.MultiAssertReport.xsl");
            StringReader resourceStringReader = new StringReader(resourceTextData);
            XmlTextReader resourceXmlReader = new XmlTextReader(resourceStringReader);
            transform.Load(resourceXmlReader, settings, null);
            var stringWriter = new StringWriter();
            var writer = new XmlTextWriter(stringWriter);
            // The input document has the shape <Files><File>full path</File>…</Files>, with one
            // File element per attached multi-assert file. It is empty when there are none.
            var reportSourceFiles = new XElement("Files", testResult.MultiAssertResults.Select(f => new XElement("File", f.FileName)));
            var xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(reportSourceFiles.ToString());
            transform.Transform(xmlDocument, writer);
            return stringWriter.ToString();
        }

        /// <summary>
        /// Reads an embedded resource of this assembly as text. The name must match the manifest
        /// name exactly; otherwise the stream is null and the StreamReader constructor throws.
        /// </summary>
        private static string GetResource(string resourceName)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            TextReader tr = new StreamReader(assembly.GetManifestResourceStream(resourceName));
            string resourceText = tr.ReadToEnd();
            tr.Close();
            return resourceText;
        }

        /// <summary>
        /// Recursively copies every file and subfolder of source into target, overwriting files
        /// that have the same name. CreateSubdirectory also succeeds when the folder already
        /// exists.
        /// </summary>
        private void CopyFiles(DirectoryInfo source, DirectoryInfo target)
        {
            if (!Directory.Exists(target.FullName))
            {
                Directory.CreateDirectory(target.FullName);
            }
            foreach (FileInfo file in source.GetFiles())
            {
                file.CopyTo(Path.Combine(target.ToString(), file.Name), true);
            }
            foreach (DirectoryInfo directory in source.GetDirectories())
            {
                var subTarget = target.CreateSubdirectory(directory.Name);
                CopyFiles(directory, subTarget);
            }
        }

        private bool DownloadFile(string requestUriString, string destinationPath)
        {
            bool downloaded = true;
            try
            {
                // Downloads with the current Windows credentials to the URL-decoded destination
                // path, so a %20 in DataSourcePath becomes a space. Any failure returns false
                // instead of throwing, which lets RunTest report both paths.
                new WebClient { UseDefaultCredentials = true }.DownloadFile(requestUriString, HttpUtility.UrlDecode(destinationPath));
            }
            catch
            {
                downloaded = false;
            }
            return downloaded;
        }

        #endregion
    }
}
