using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RemoteTestRunner.BusinessLogic
{
    [DataContract]
    public class TestResultSummary
    {
        [DataMember]
        public string TestRunName { get; set; }
        [DataMember]
        public string TestRunId { get; set; }
        [DataMember]
        public DateTime TestStartTime { get; set; }
        [DataMember]
        public string Path { get; set; }
    }
    [DataContract]
    public class TestResult
    {
        private bool _passed;

        public TestResult()
        {
            TestResults = new List<TestResultInfo>();
            MultiAssertResults = new List<TestResultMultiAssertResult>();
        }

        [DataMember]
        public string Path { get; set; }
        [DataMember]
        public List<TestResultMultiAssertResult> MultiAssertResults { get; set; }
        [DataMember]
        public string MultiAssertReport { get; set; }
        [DataMember]
        public string ExecutionId { get; set; }
        [DataMember]
        public string Outcome { get; set; }
        [DataMember]
        public int TotalCount { get; set; }
        [DataMember]
        public int TotalExecuted { get; set; }
        [DataMember]
        public int TotalPassed { get; set; }
        [DataMember]
        public int TotalFailed { get; set; }
        [DataMember]
        public int TotalTimedOut { get; set; }
        [DataMember]
        public int TotalInconclusive { get; set; }
        [DataMember]
        public List<TestResultInfo> TestResults { get; set; }
        [DataMember]
        public string TestRunName { get; set; }
        [DataMember]
        public string TestRunId { get; set; }
        [DataMember]
        public DateTime TestStartTime { get; set; }

    }
    [DataContract]
    public class TestResultMultiAssertResult
    {
        [DataMember]
        public string FileName { get; set; }
        [DataMember]
        public string FileContents { get; set; }
    }
    [DataContract]
    public class TestResultInfo
    {
        public TestResultInfo()
        {
            TestId = string.Empty;
            Outcome = string.Empty;
            MethodName = string.Empty;
            Message = "Passed";
            StackTrace = string.Empty;
            ClassName = string.Empty;
            DataDrivenResults = new List<TestResultInfo>();

        }
        [DataMember]
        public string TestId { get; set; }
        [DataMember]
        public string ExecutionId { get; set; }
        [DataMember]
        public string Outcome { get; set; }
        [DataMember]
        public string MethodName { get; set; }
        [DataMember]
        public string Message { get; set; }
        [DataMember]
        public string StackTrace { get; set; }
        [DataMember]
        public string ClassName { get; set; }
        [DataMember]
        public bool IsDataDriven { get; set; }
        [DataMember]
        public List<TestResultInfo> DataDrivenResults { get; set; }
        private bool _passed;
        [DataMember]
        public bool Passed
        {
            get { return (string.Compare(Outcome, "Passed", true) == 0); }
            set { _passed = value; }
        }

        public override string ToString()
        {
            return string.Format("{0} - {1}: {2}\r\n\r\nStack Trace: {3}\r\n\r\nTest Class: {4}",
                                MethodName,
                                Outcome,
                                Message,
                                StackTrace.Trim().Replace("at ", string.Empty),
                                ClassName).Replace("Stack Trace: \r\n\r\n", string.Empty);
        }
    }
}
