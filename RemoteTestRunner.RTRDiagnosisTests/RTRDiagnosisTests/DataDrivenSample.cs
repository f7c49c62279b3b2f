/*
 * Runs two data-driven MSTest methods. For each row of a deployed spreadsheet data source, they
 * compute the sum, difference and quotient of two input columns and check the results against
 * three output columns through a shared helper. A static MultiAssertTestClassHelper is built once
 * for the class in MyClassInitialize and disposed in MyClassCleanup. Each test iteration asks it
 * for a per-row TestMethodHelper, registers the inputs, then chains AreEqual checks. The two tests
 * differ only in which AreEqual overloads and casts they use.
 */
namespace RTRDiagnosisTests {
    using System;
    using Microsoft.VisualStudio.TestTools.UnitTesting;
    using System.Data;
    using RemoteTestRunner.UnitTesting;
    using RemoteTestRunner;

    /// <summary>
    ///This is a test class for DataDrivenSampleTest and is intended
    ///to contain all DataDrivenSampleTest Unit Tests
    ///</summary>
    [TestClass]
    public class DataDrivenSample {
        /// <summary>
        /// Shared by every test and every data row in the class; it is assigned only in
        /// MyClassInitialize, so GetFunctionHelper can be called only after MSTest has run that
        /// method.
        /// </summary>
        static MultiAssertTestClassHelper _testClassHelper;

        private TestContext testContextInstance;

        public DataDrivenSample() {
        }

        /// <summary>
        ///Gets or sets the test context which provides
        ///information about and functionality for the current test run.
        ///</summary>
        public TestContext TestContext {
            // MSTest assigns this on each new instance before a test method runs, and its DataRow
            // holds the row for the current iteration.
            get { return testContextInstance; }
            set { testContextInstance = value; }
        }

        [ClassInitialize]
        public static void MyClassInitialize(TestContext testContext) {
            // The helper is created once for the whole class, with the run's test directory,
            // before any row of any test runs.
            _testClassHelper = new MultiAssertTestClassHelper("DataDrivenSample", testContext.TestDir);
        }

        [ClassCleanup]
        public static void MyClassCleanup() {
            _testClassHelper.Dispose();
        }

        /// <summary>
        /// DeploymentItem copies the spreadsheet into the run directory, and DataSource names a
        /// configured data source; MSTest then calls the method once per row, each time with a
        /// fresh DataRow.
        /// </summary>
        [
            DeploymentItem(@"RTRDiagnosisTests\testdata.xls"),
            DataSource("DataDrivenSampleSource"),
            TestMethod]
        public void TestMethod1() {
            // The using block disposes the per-row helper at the end of each iteration, even when
            // a check or a conversion throws.
            using (TestMethodHelper testMethodHelper = _testClassHelper.GetFunctionHelper(TestContext)) {
                testMethodHelper
                    .AddInput("InputColumn", TestContext.DataRow["InputColumn"])
                    .AddInput("InputColumn2", TestContext.DataRow["InputColumn2"]);

                // Convert.ToInt32 rounds a fractional cell to the nearest integer, with halves
                // going to the even value, so 2.5 becomes 2 and 3.5 becomes 4.
                int sumValue = Convert.ToInt32(TestContext.DataRow["InputColumn"])
                    + Convert.ToInt32(TestContext.DataRow["InputColumn2"]);

                int differenceValue = Convert.ToInt32(TestContext.DataRow["InputColumn"])
                    - Convert.ToInt32(TestContext.DataRow["InputColumn2"]);

                // Division is done in double, so an InputColumn2 of zero gives infinity or NaN
                // instead of throwing; inputs 7 and 2 give 3.5, with a sum of 9 and a difference
                // of 5.
                double divisionValue = Convert.ToDouble(TestContext.DataRow["InputColumn"])
                    / Convert.ToDouble(TestContext.DataRow["InputColumn2"]);

                // The three-argument AreEqual calls pass only the computed value and a column
                // name, while the four-argument calls pass a DataRow value first and the computed
                // value second.
                testMethodHelper
                    // int equality 
                    .AreEqual(sumValue, "Sum test int", "OutputColumn1")
                    // following line works even though sumValue is int (passed as double)
                    .AreEqual((double)sumValue, "Sum test double", "OutputColumn1")
                    .AreEqual(differenceValue, "Difference test", "OutputColumn2")
                    .AreEqual(TestContext.DataRow["OutputColumn3"], divisionValue, "Division test", "OutputColumn3")
                    .AreEqual((int)(double)TestContext.DataRow["OutputColumn1"], sumValue, "Sum test", "OutputColumn1")
                    .AreEqual((int)(double)TestContext.DataRow["OutputColumn2"], differenceValue, "Difference test", "OutputColumn2")
                    // following cast conveniently avoids ambiguity
                    .AreEqual((double)TestContext.DataRow["OutputColumn3"], divisionValue, "Division test", "OutputColumn3");
            }
        }

        [
            TestMethod,
            DeploymentItem(@"RTRDiagnosisTests\testdata.xls"),
            DataSource("DataDrivenSampleSource")]
        public void TestMethod2() {
            using (TestMethodHelper testMethodHelper = _testClassHelper.GetFunctionHelper(TestContext)) {
                testMethodHelper
                    .AddInput("InputColumn", TestContext.DataRow["InputColumn"])
                    .AddInput("InputColumn2", TestContext.DataRow["InputColumn2"]);

                int sumValue = Convert.ToInt32(TestContext.DataRow["InputColumn"])
                    + Convert.ToInt32(TestContext.DataRow["InputColumn2"]);

                int differenceValue = Convert.ToInt32(TestContext.DataRow["InputColumn"])
                    - Convert.ToInt32(TestContext.DataRow["InputColumn2"]);

                double divisionValue = Convert.ToDouble(TestContext.DataRow["InputColumn"])
                    / Convert.ToDouble(TestContext.DataRow["InputColumn2"]);

                // Every check here passes the raw DataRow object or a cast of it first, including
                // against both the int and double forms of sumValue for the same column.
                testMethodHelper
                    .AreEqual(TestContext.DataRow["OutputColumn1"], sumValue, "Sum test int", "OutputColumn1")
                    .AreEqual(TestContext.DataRow["OutputColumn1"], (double)sumValue, "Sum test double", "OutputColumn1")
                    .AreEqual(TestContext.DataRow["OutputColumn2"], differenceValue, "Difference test", "OutputColumn2")
                    .AreEqual(TestContext.DataRow["OutputColumn3"], divisionValue, "Division test", "OutputColumn3")
                    .AreEqual((int)(double)TestContext.DataRow["OutputColumn1"], sumValue, "Sum test", "OutputColumn1")
                    .AreEqual((int)(double)TestContext.DataRow["OutputColumn2"], differenceValue, "Difference test", "OutputColumn2")
                    // following cast conveniently avoids ambiguity
                    .AreEqual((double)TestContext.DataRow["OutputColumn3"], divisionValue, "Division test", "OutputColumn3");
            }
        }
    }
}
