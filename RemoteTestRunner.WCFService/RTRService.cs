/*
 * Exposes the test-runner operations by forwarding every IRTRService call unchanged to one RtrLib
 * instance created with the object. Arguments and results pass straight through, so storage and
 * test execution all happen inside RtrLib; only GetTests reshapes its result.
 */
using System.Collections.Generic;
using System.Data;
using RemoteTestRunner.BusinessLogic;

namespace RemoteTestRunner.WCFService
{
    public class RTRService : IRTRService
    {
        /// <summary>
        /// Typed as the interface that RtrLib implements, so each method below calls the member
        /// with the same name. Each RTRService builds its own instance and uses it for all of its
        /// calls.
        /// </summary>
        private readonly IRTRService _rtrLib = new RtrLib();


        #region IRTRService Members

        public DataTable GetTestProjects()
        {
            return _rtrLib.GetTestProjects();
        }

        public int AddTest(int projectId, string name)
        {
            return _rtrLib.AddTest(projectId, name);
        }

        public void DeleteTest(int testId)
        {
            _rtrLib.DeleteTest(testId);
        }

        public DataTable GetTests()
        {
            // A plain DataTable: the serializer rejects the typed RTRDataSet.TestDataTable.
            return _rtrLib.GetTests().DefaultView.ToTable();
        }

        public TestInfo GetTestRow(int testId)
        {
            return _rtrLib.GetTestRow(testId);
        }

        public List<DataSourceInfo> GetDataSources(string appConfigPath)
        {
            return _rtrLib.GetDataSources(appConfigPath);
        }

        public DataSet GetTestData()
        {
            return _rtrLib.GetTestData();
        }

        public void SaveTestData(DataSet dataSet)
        {
            _rtrLib.SaveTestData(dataSet);
        }

        public List<TestClass> GetTestMethods(int testId)
        {
            return _rtrLib.GetTestMethods(testId);
        }

        /// <summary>
        /// The test names and timeout reach RtrLib untouched, so any limits on them are enforced
        /// there.
        /// </summary>
        public TestResultSummary RunTest(int testId, List<string> testsToRun, int timeoutSeconds)
        {
            return _rtrLib.RunTest(testId, testsToRun, timeoutSeconds);
        }

        public List<TestResultSummary> GetTestResultHistory(int testId)
        {
            return _rtrLib.GetTestResultHistory(testId);
        }

        public void DeleteTestResultHistoryItems(List<TestResultSummary> historyItemsToDelete)
        {
            _rtrLib.DeleteTestResultHistoryItems(historyItemsToDelete);
        }

        public TestResult GetTestResult(string path)
        {
            return _rtrLib.GetTestResult(path);
        }
        #endregion
    }
}
