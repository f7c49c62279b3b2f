namespace RemoteTestRunner.ServiceFacade.RTRService {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="RTRService.IRTRService")]
    public interface IRTRService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRTRService/GetTestProjects", ReplyAction="http://tempuri.org/IRTRService/GetTestProjectsResponse")]
        System.Data.DataTable GetTestProjects();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRTRService/AddTest", ReplyAction="http://tempuri.org/IRTRService/AddTestResponse")]
        int AddTest(int projectId, string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRTRService/DeleteTest", ReplyAction="http://tempuri.org/IRTRService/DeleteTestResponse")]
        void DeleteTest(int testId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRTRService/GetTests", ReplyAction="http://tempuri.org/IRTRService/GetTestsResponse")]
        System.Data.DataTable GetTests();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRTRService/GetTestRow", ReplyAction="http://tempuri.org/IRTRService/GetTestRowResponse")]
        RemoteTestRunner.BusinessLogic.TestInfo GetTestRow(int testId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRTRService/GetDataSources", ReplyAction="http://tempuri.org/IRTRService/GetDataSourcesResponse")]
        System.Collections.Generic.List<RemoteTestRunner.BusinessLogic.DataSourceInfo> GetDataSources(string appConfigPath);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRTRService/GetTestData", ReplyAction="http://tempuri.org/IRTRService/GetTestDataResponse")]
        System.Data.DataSet GetTestData();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRTRService/SaveTestData", ReplyAction="http://tempuri.org/IRTRService/SaveTestDataResponse")]
        void SaveTestData(System.Data.DataSet dataSet);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRTRService/GetTestMethods", ReplyAction="http://tempuri.org/IRTRService/GetTestMethodsResponse")]
        System.Collections.Generic.List<RemoteTestRunner.BusinessLogic.TestClass> GetTestMethods(int testId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRTRService/RunTest", ReplyAction="http://tempuri.org/IRTRService/RunTestResponse")]
        RemoteTestRunner.BusinessLogic.TestResultSummary RunTest(int testId, System.Collections.Generic.List<string> testsToRun, int timeoutSeconds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRTRService/GetTestResultHistory", ReplyAction="http://tempuri.org/IRTRService/GetTestResultHistoryResponse")]
        System.Collections.Generic.List<RemoteTestRunner.BusinessLogic.TestResultSummary> GetTestResultHistory(int testId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRTRService/DeleteTestResultHistoryItems", ReplyAction="http://tempuri.org/IRTRService/DeleteTestResultHistoryItemsResponse")]
        void DeleteTestResultHistoryItems(System.Collections.Generic.List<RemoteTestRunner.BusinessLogic.TestResultSummary> historyItemsToDelete);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRTRService/GetTestResult", ReplyAction="http://tempuri.org/IRTRService/GetTestResultResponse")]
        RemoteTestRunner.BusinessLogic.TestResult GetTestResult(string path);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class RTRServiceClient : System.ServiceModel.ClientBase<IRTRService>, IRTRService {
        
        public RTRServiceClient() {
        }
        
        public RTRServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public RTRServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RTRServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RTRServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataTable GetTestProjects() {
            return base.Channel.GetTestProjects();
        }
        
        public int AddTest(int projectId, string name) {
            return base.Channel.AddTest(projectId, name);
        }
        
        public void DeleteTest(int testId) {
            base.Channel.DeleteTest(testId);
        }
        
        public System.Data.DataTable GetTests() {
            return base.Channel.GetTests();
        }
        
        public RemoteTestRunner.BusinessLogic.TestInfo GetTestRow(int testId) {
            return base.Channel.GetTestRow(testId);
        }
        
        public System.Collections.Generic.List<RemoteTestRunner.BusinessLogic.DataSourceInfo> GetDataSources(string appConfigPath) {
            return base.Channel.GetDataSources(appConfigPath);
        }
        
        public System.Data.DataSet GetTestData() {
            return base.Channel.GetTestData();
        }
        
        public void SaveTestData(System.Data.DataSet dataSet) {
            base.Channel.SaveTestData(dataSet);
        }
        
        public System.Collections.Generic.List<RemoteTestRunner.BusinessLogic.TestClass> GetTestMethods(int testId) {
            return base.Channel.GetTestMethods(testId);
        }
        
        public RemoteTestRunner.BusinessLogic.TestResultSummary RunTest(int testId, System.Collections.Generic.List<string> testsToRun, int timeoutSeconds) {
            return base.Channel.RunTest(testId, testsToRun, timeoutSeconds);
        }
        
        public System.Collections.Generic.List<RemoteTestRunner.BusinessLogic.TestResultSummary> GetTestResultHistory(int testId) {
            return base.Channel.GetTestResultHistory(testId);
        }
        
        public void DeleteTestResultHistoryItems(System.Collections.Generic.List<RemoteTestRunner.BusinessLogic.TestResultSummary> historyItemsToDelete) {
            base.Channel.DeleteTestResultHistoryItems(historyItemsToDelete);
        }
        
        public RemoteTestRunner.BusinessLogic.TestResult GetTestResult(string path) {
            return base.Channel.GetTestResult(path);
        }
    }
}
