/*
 * Exercises a data-driven MSTest class in which every test runs once per row of the
 * "DataDrivenSampleSource" data source, using the deployed testdata.xls file. A single static
 * MultiAssertTestClassHelper is built in the class initializer and disposed in the class cleanup.
 * Each test run takes a per-run TestMethodHelper from it, registers the row's input columns, and
 * computes an expected sum, difference and quotient from them. It then chains several AreEqual
 * checks against named output columns, so one row produces many named checks. TestMethod1 and
 * TestMethod2 have identical bodies.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RemoteTestRunner.UnitTesting;

namespace RemoteTestRunner.RTRDiagnosisTests
{
    [TestClass]
    public class DataDrivenSample
    {
        #region Static Class Members

        /// <summary>
        /// Shared by every test method and every data row of this class. It is null until
        /// MyClassInitialize runs and is disposed in MyClassCleanup, so it is only usable between
        /// those two calls.
        /// </summary>
        private static MultiAssertTestClassHelper _testClassHelper;

        #endregion

        #region Test Context

        private TestContext testContextInstance;

        /// <summary>
        ///Gets or sets the test context which provides
        ///information about and functionality for the current test run.
        ///</summary>
        public TestContext TestContext
        {
            get
            {
                return testContextInstance;
            }
            set
            {
                testContextInstance = value;
            }
        }
        #endregion

        #region Static Functions

        [ClassInitialize()]
        public static void MyClassInitialize(TestContext testContext)
        {
            // MSTest runs this once before any test in the class. The helper receives a fixed name
            // and the run's test directory.
            _testClassHelper = new MultiAssertTestClassHelper("DataDrivenSample", testContext.TestDir);
        }

        [ClassCleanup()]
        public static void MyClassCleanup()
        {
            _testClassHelper.Dispose();
        }
        #endregion

        [TestMethod]
        [DataSource("DataDrivenSampleSource")]
        [DeploymentItem(@"RTRDiagnosisTests\testdata.xls")]
        public void TestMethod1()
        {
            // One helper per test invocation, which means one per data row. The using block
            // disposes it when the row finishes, even if an assertion throws.
            using (TestMethodHelper testMethodHelper = _testClassHelper.GetFunctionHelper(TestContext))
            {
                int inputColumn = 0;
                // inputColumn starts at 0 and is passed by ref, so AddInput may assign it. The
                // expected values below read it only after this chain. InputColumn3 is registered
                // by name alone, with no value.
                testMethodHelper
                    .AddInput("InputColumn", ref inputColumn)
                    .AddInput("InputColumn2", TestContext.DataRow["InputColumn2"])
                    .AddInput("InputColumn3");

                // Example: with InputColumn 7 and InputColumn2 2, the expected values are 9, 5 and
                // 3.5. Both operands are converted to double before dividing, so 7/2 gives 3.5
                // rather than 3. An InputColumn2 of 0 makes the quotient Infinity or NaN instead
                // of throwing.
                int outputColumn1ExpectedValue = inputColumn + Convert.ToInt32(TestContext.DataRow["InputColumn2"]);
                int outputColumn2ExpectedValue = inputColumn - Convert.ToInt32(TestContext.DataRow["InputColumn2"]);
                double outputColumn3ExpectedValue = Convert.ToDouble(inputColumn) / Convert.ToDouble(TestContext.DataRow["InputColumn2"]);

                // Three-argument calls pass only a computed value, a label and a column name.
                // Four-argument calls also pass a value read straight from the row. The
                // (int)(double) casts require the cell to hold a boxed double, or an
                // InvalidCastException is thrown, and they truncate toward zero, so 9.7 becomes 9.
                testMethodHelper
                    .AreEqual(outputColumn1ExpectedValue, "Sum test int", "OutputColumn1")
                    .AreEqual((double)outputColumn1ExpectedValue, "Sum test double", "OutputColumn1")
                    .AreEqual(outputColumn2ExpectedValue, "Difference test", "OutputColumn2")
                    .AreEqual(outputColumn2ExpectedValue, "Difference test", "OutputColumn4")
                    .AreEqual(TestContext.DataRow["OutputColumn3"], outputColumn3ExpectedValue, "Division test", "OutputColumn3")
                    .AreEqual((int)((double)TestContext.DataRow["OutputColumn1"]), outputColumn1ExpectedValue, "Sum test", "OutputColumn1")
                    .AreEqual((int)((double)TestContext.DataRow["OutputColumn2"]), outputColumn2ExpectedValue, "Difference test", "OutputColumn2")
                    .AreEqual((double)TestContext.DataRow["OutputColumn3"], outputColumn3ExpectedValue, "Division test", "OutputColumn3");
            }
        }

        [TestMethod]
        [DataSource("DataDrivenSampleSource")]
        [DeploymentItem(@"RTRDiagnosisTests\testdata.xls")]
        public void TestMethod2()
        {
            // Same body as TestMethod1, so a change to one usually belongs in both.
            using (TestMethodHelper testMethodHelper = _testClassHelper.GetFunctionHelper(TestContext))
            {
                int inputColumn = 0;
                testMethodHelper
                    .AddInput("InputColumn", ref inputColumn)
                    .AddInput("InputColumn2", TestContext.DataRow["InputColumn2"])
                    .AddInput("InputColumn3");

                int outputColumn1ExpectedValue = inputColumn + Convert.ToInt32(TestContext.DataRow["InputColumn2"]);
                int outputColumn2ExpectedValue = inputColumn - Convert.ToInt32(TestContext.DataRow["InputColumn2"]);
                double outputColumn3ExpectedValue = Convert.ToDouble(inputColumn) / Convert.ToDouble(TestContext.DataRow["InputColumn2"]);

                testMethodHelper
                    .AreEqual(outputColumn1ExpectedValue, "Sum test int", "OutputColumn1")
                    .AreEqual((double)outputColumn1ExpectedValue, "Sum test double", "OutputColumn1")
                    .AreEqual(outputColumn2ExpectedValue, "Difference test", "OutputColumn2")
                    .AreEqual(outputColumn2ExpectedValue, "Difference test", "OutputColumn4")
                    .AreEqual(TestContext.DataRow["OutputColumn3"], outputColumn3ExpectedValue, "Division test", "OutputColumn3")
                    .AreEqual((int)((double)TestContext.DataRow["OutputColumn1"]), outputColumn1ExpectedValue, "Sum test", "OutputColumn1")
                    .AreEqual((int)((double)TestContext.DataRow["OutputColumn2"]), outputColumn2ExpectedValue, "Difference test", "OutputColumn2")
                    .AreEqual((double)TestContext.DataRow["OutputColumn3"], outputColumn3ExpectedValue, "Division test", "OutputColumn3");
            }
        }
    }
}
