using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using RemoteTestRunner.BusinessLogic;
using RemoteTestRunner.ServiceFacade;

namespace RemoteTestRunner.Example
{
    /// <summary>
    /// The client's part, on the console. With no argument it lists the projects and the tests;
    /// with a test id it lists that test's methods, runs them all and prints the results.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // Mono ignores userSettings in a .config, so the settings come from appSettings, set for
            // this run only.
            var appSettings = ConfigurationManager.AppSettings;
            RtrSettings.DataPath = appSettings["DataPath"];
            RtrSettings.WorkingFolder = appSettings["WorkingFolder"];
            RtrSettings.MSTestPath = appSettings["MSTestPath"];
            RtrSettings.RunnerServiceUrl = appSettings["RunnerServiceUrl"];
            RtrSettings.UseRunnerService = bool.Parse(appSettings["UseRunnerService"]);
            RtrSettings.TestTimeoutSeconds = int.Parse(appSettings["TestTimeoutSeconds"]);

            var service = RtrSettings.UseRunnerService
                ? ServiceFactory.GetServiceObject(RtrSettings.RunnerServiceUrl, RtrSettings.TestTimeoutSeconds)
                : ServiceFactory.GetServiceObject(ServiceType.ClientService);

            if (args.Length == 0)
            {
                foreach (DataRow project in service.GetTestProjects().Rows)
                {
                    Console.WriteLine("Project {0}: {1}", project["ID"], project["Name"]);
                }
                foreach (DataRow test in service.GetTests().Rows)
                {
                    Console.WriteLine("Test {0}: {1} (project {2}) {3}", test["ID"], test["Name"], test["ProjectID"], test["AssemblyPath"]);
                }
                return;
            }

            var testId = int.Parse(args[0]);
            var testsToRun = new List<string>();
            foreach (var testClass in service.GetTestMethods(testId))
            {
                Console.WriteLine(testClass.Name);
                foreach (var testMethod in testClass.TestMethods)
                {
                    Console.WriteLine("    " + testMethod.Name);
                    testsToRun.Add(testClass.Name + "." + testMethod.Name);
                }
            }

            var summary = service.RunTest(testId, testsToRun, RtrSettings.TestTimeoutSeconds);
            var result = service.GetTestResult(summary.Path);
            Console.WriteLine("{0}: {1} total, {2} executed, {3} passed, {4} failed, {5} timed out, {6} inconclusive",
                result.Outcome, result.TotalCount, result.TotalExecuted, result.TotalPassed, result.TotalFailed,
                result.TotalTimedOut, result.TotalInconclusive);
            foreach (var testResult in result.TestResults)
            {
                if (!testResult.Passed)
                {
                    Console.WriteLine(testResult);
                }
                foreach (var dataDrivenResult in testResult.DataDrivenResults)
                {
                    if (!dataDrivenResult.Passed)
                    {
                        Console.WriteLine("    " + dataDrivenResult);
                    }
                }
            }

            var reportPath = Path.Combine(Path.GetTempPath(), result.TestRunId + ".MultiAssertReport.html");
            File.WriteAllText(reportPath, result.MultiAssertReport);
            Console.WriteLine("Multi-assert report: " + reportPath);
        }
    }
}
