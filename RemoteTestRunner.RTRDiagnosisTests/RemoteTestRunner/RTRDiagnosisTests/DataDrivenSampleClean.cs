/*
 * Runs a data-driven MSTest class over the "DataDrivenSampleSourceClean" data source, using the
 * deployed TestDataClean.xls file, with one static MultiAssertTestClassHelper created before the
 * tests and disposed after them. Each test run takes a TestMethodHelper for the current row and
 * registers two inputs. It reads InputColumn back through the helper as an int and InputColumn2
 * straight from the row, then computes the sum, difference and quotient. Three chained AreEqual
 * checks compare these against named output columns. The two test methods share one body.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RemoteTestRunner.UnitTesting;

namespace RemoteTestRunner.RTRDiagnosisTests
{
    [TestClass]
    public class DataDrivenSampleClean
    {
        #region Static Class Members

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
            // The helper name differs from the one used by DataDrivenSample, so the two classes do
            // not share one name.
            _testClassHelper = new MultiAssertTestClassHelper("DataDrivenSample2", testContext.TestDir);
        }

        [ClassCleanup()]
        public static void MyClassCleanup()
        {
            _testClassHelper.Dispose();
        }
        #endregion

        [DeploymentItem(@"RTRDiagnosisTests\TestDataClean.xls")]
        [DataSource("DataDrivenSampleSourceClean")]
        [TestMethod]
        public void TestMethod1_Clean()
        {
            using (TestMethodHelper testMethodHelper = _testClassHelper.GetFunctionHelper(TestContext))
            {
                // InputColumn is registered by name only and read back through the helper below.
                // InputColumn2 is registered with the row's value and converted separately with
                // Convert.ToInt32.
                testMethodHelper.AddInput("InputColumn").AddInput("InputColumn2", TestContext.DataRow["InputColumn2"]);

                // Value Retrieval Example
                int inputColumn = testMethodHelper.FieldValue<int>("InputColumn");
                int inputColumn2 = Convert.ToInt32(TestContext.DataRow["InputColumn2"]);

                // Example: with inputs 7 and 2, the expected values are 9, 5 and 3.5. The quotient
                // uses double division, so an inputColumn2 of 0 yields Infinity or NaN rather than
                // an exception.
                int outputColumn1ExpectedValue = inputColumn + inputColumn2;
                int outputColumn2ExpectedValue = inputColumn - inputColumn2;
                double outputColumn3ExpectedValue = Convert.ToDouble(inputColumn) / Convert.ToDouble(inputColumn2);

                // Unlike the unboxing casts in DataDrivenSample, Convert.ToInt32 accepts any
                // convertible cell type and rounds doubles, so 4.6 becomes 5. OutputColumn3 is
                // passed as the raw row object.
                testMethodHelper
                    .AreEqual(outputColumn1ExpectedValue, "Sum test int", "OutputColumn1")
                    .AreEqual(Convert.ToInt32(TestContext.DataRow["OutputColumn2"]), outputColumn2ExpectedValue, "Difference test", "OutputColumn2")
                    .AreEqual(TestContext.DataRow["OutputColumn3"], outputColumn3ExpectedValue, "Division test", "OutputColumn3");
            }
        }

        [DeploymentItem(@"RTRDiagnosisTests\TestDataClean.xls")]
        [DataSource("DataDrivenSampleSourceClean")]
        [TestMethod]
        public void TestMethod2_Clean()
        {
            // Same body as TestMethod1_Clean, so edits normally apply to both.
            using (TestMethodHelper testMethodHelper = _testClassHelper.GetFunctionHelper(TestContext))
            {
                testMethodHelper.AddInput("InputColumn").AddInput("InputColumn2", TestContext.DataRow["InputColumn2"]);

                // Value Retrieval Example
                int inputColumn = testMethodHelper.FieldValue<int>("InputColumn");
                int inputColumn2 = Convert.ToInt32(TestContext.DataRow["InputColumn2"]);

                int outputColumn1ExpectedValue = inputColumn + inputColumn2;
                int outputColumn2ExpectedValue = inputColumn - inputColumn2;
                double outputColumn3ExpectedValue = Convert.ToDouble(inputColumn) / Convert.ToDouble(inputColumn2);

                testMethodHelper
                    .AreEqual(outputColumn1ExpectedValue, "Sum test int", "OutputColumn1")
                    .AreEqual(Convert.ToInt32(TestContext.DataRow["OutputColumn2"]), outputColumn2ExpectedValue, "Difference test", "OutputColumn2")
                    .AreEqual(TestContext.DataRow["OutputColumn3"], outputColumn3ExpectedValue, "Division test", "OutputColumn3");
            }
        }
    }
}
