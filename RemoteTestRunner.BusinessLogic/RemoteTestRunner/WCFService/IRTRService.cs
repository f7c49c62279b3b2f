/*
 * Declares the WCF service contract for the test runner: stored tests and projects, data-source
 * settings, test discovery, running tests, and reading or deleting run history. ServiceKnownType
 * marks DataTable, DataSet, TestClass and TestMethod as types the serializer must expect on those
 * operations.
 */
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using RemoteTestRunner.BusinessLogic;

namespace RemoteTestRunner.WCFService
{
    [ServiceContract]
    public interface IRTRService
    {
        [OperationContract]
        DataTable GetTestProjects();

        [OperationContract]
        [ServiceKnownType(typeof(DataTable))]
        int AddTest(int projectId, string name);

        [OperationContract]
        void DeleteTest(int testId);

        [OperationContract]
        DataTable GetTests();

        [OperationContract]
        TestInfo GetTestRow(int testId);

        [OperationContract]
        List<DataSourceInfo> GetDataSources(string appConfigPath);

        [OperationContract]
        [ServiceKnownType(typeof(DataSet))]
        DataSet GetTestData();

        [OperationContract]
        void SaveTestData(DataSet dataSet);

        [OperationContract]
        [ServiceKnownType(typeof(TestClass))]
        [ServiceKnownType(typeof(TestMethod))]
        List<TestClass> GetTestMethods(int testId);

        /// <summary>
        /// Runs the named tests of one stored test within timeoutSeconds and returns only the run
        /// summary. The full result can then be fetched with GetTestResult using the summary's
        /// Path.
        /// </summary>
        [OperationContract]
        TestResultSummary RunTest(int testId, List<string> testsToRun, int timeoutSeconds);

        [OperationContract]
        List<TestResultSummary> GetTestResultHistory(int testId);

        [OperationContract]
        void DeleteTestResultHistoryItems(List<TestResultSummary> historyItemsToDelete);

        [OperationContract]
        TestResult GetTestResult(string path);
    }
}
