/*
 * Implements the WCFService IRTRService interface by passing each call unchanged to one generated
 * WCF client proxy, so callers can reach a remote service through the same interface as a local
 * implementation. The proxy is built in a constructor and then shared by every method; its results
 * and exceptions reach the caller as they are.
 */
using System;
using RemoteTestRunner.BusinessLogic;
using System.Collections.Generic;
using System.Data;
using RemoteTestRunner.ServiceFacade.RTRService;
using RemoteTestRunner.WCFService;
using IRTRService = RemoteTestRunner.WCFService.IRTRService;

namespace RemoteTestRunner.ServiceFacade
{
    //the real implementation of a server facade to be used by bpl and presentation layers
    public class ServerFacade : IRTRService
    {
        //WCF client proxy object
        RTRServiceClient _proxy;

        public ServerFacade(string serviceUrl, int timeoutSeconds)
        {
            // The parameterless proxy constructor takes its endpoint from application
            // configuration; the next two lines then replace that address and send timeout.
            _proxy = new RTRServiceClient();
            _proxy.Endpoint.Address = new System.ServiceModel.EndpointAddress(new Uri(serviceUrl));
            // The TimeSpan constructor normalises seconds, so 90 gives one minute thirty; this
            // limit applies to each forwarded call.
            _proxy.Endpoint.Binding.SendTimeout = new TimeSpan(0, 0, timeoutSeconds);
        }

        public ServerFacade()
        {
            // Keeps the configured address and timeouts unchanged.
            _proxy = new RTRServiceClient();
        }

        #region IRTRService Members

        public System.Data.DataTable GetTestProjects()
        {
            return _proxy.GetTestProjects();
        }

        public int AddTest(int projectId, string name)
        {
            return _proxy.AddTest(projectId, name);
        }

        public void DeleteTest(int testId)
        {
            _proxy.DeleteTest(testId);
        }

        public System.Data.DataTable GetTests()
        {
            return _proxy.GetTests();
        }

        public TestInfo GetTestRow(int testId)
        {
            return _proxy.GetTestRow(testId);
        }

        public List<DataSourceInfo> GetDataSources(string appConfigPath)
        {
            return _proxy.GetDataSources(appConfigPath);
        }

        public System.Data.DataSet GetTestData()
        {
            return _proxy.GetTestData();
        }

        public void SaveTestData(System.Data.DataSet dataSet)
        {
            _proxy.SaveTestData(dataSet);
        }

        public List<TestClass> GetTestMethods(int testId)
        {
            return _proxy.GetTestMethods(testId);
        }

        public TestResultSummary RunTest(int testId, List<string> testsToRun, int timeoutSeconds)
        {
            // timeoutSeconds is passed to the service as data and is separate from the binding's
            // SendTimeout, so a shorter SendTimeout can end the client call first.
            return _proxy.RunTest(testId, testsToRun, timeoutSeconds);
        }

        public List<TestResultSummary> GetTestResultHistory(int testId)
        {
            return _proxy.GetTestResultHistory(testId);
        }

        public void DeleteTestResultHistoryItems(List<TestResultSummary> historyItemsToDelete)
        {
            _proxy.DeleteTestResultHistoryItems(historyItemsToDelete);
        }

        public TestResult GetTestResult(string path)
        {
            return _proxy.GetTestResult(path);
        }

        #endregion
    }
}
