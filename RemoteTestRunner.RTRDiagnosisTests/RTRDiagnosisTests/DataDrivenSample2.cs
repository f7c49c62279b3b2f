/*
 * Runs one data-driven MSTest method that reads two inputs from each row of a deployed spreadsheet
 * data source. It computes their sum, difference and quotient and checks them against three output
 * columns through a helper shared by the class. The helper is created once in MyClassInitialize
 * and disposed in MyClassCleanup, and each row gets its own TestMethodHelper from it inside a
 * using block.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RemoteTestRunner.UnitTesting;
using RemoteTestRunner;

namespace RTRDiagnosisTests {
    /// <summary>
    /// Summary description for DataDrivenSample2
    /// </summary>
    [TestClass]
    public class DataDrivenSample2 {
        static MultiAssertTestClassHelper _testClassHelper;
        public DataDrivenSample2() {
        }

        /// <summary>
        ///Gets or sets the test context which provides
        ///information about and functionality for the current test run.
        ///</summary>
        public TestContext TestContext {
            get;
            set;
        }

        [ClassInitialize]
        public static void MyClassInitialize(TestContext testContext) {
            _testClassHelper = new MultiAssertTestClassHelper("DataDrivenSampleClean", testContext.TestDir);
        }

        [ClassCleanup]
        public static void MyClassCleanup() {
            _testClassHelper.Dispose();
        }

        [TestMethod, DeploymentItem(@"RTRDiagnosisTests\TestDataClean.xls"), DataSource("DataDrivenSampleSourceClean")]
        public void TestMethod1_Clean() {
            using (TestMethodHelper testMethodHelper = _testClassHelper.GetFunctionHelper(TestContext)) {
                // InputColumn is registered by name only and its value is later read back through
                // the helper, whereas InputColumn2 is passed explicitly and read straight from
                // DataRow.
                testMethodHelper
                    .AddInput("InputColumn")
                    .AddInput("InputColumn2", TestContext.DataRow["InputColumn2"]);

                int inputValue1 = testMethodHelper.FieldValue<int>("InputColumn");
                int inputValue2 = Convert.ToInt32(TestContext.DataRow["InputColumn2"]);

                int sumValue = inputValue1 + inputValue2;
                int differenceValue = inputValue1 - inputValue2;
                // Both operands are converted to double first, so 7 and 2 give 3.5 rather than the
                // integer quotient 3, and a zero divisor gives infinity or NaN.
                double divisionValue
                    = Convert.ToDouble(inputValue1)
                    / Convert.ToDouble(inputValue2);

                testMethodHelper
                    .AreEqual(sumValue, "Sum test int", "OutputColumn1")
                    .AreEqual(Convert.ToInt32(TestContext.DataRow["OutputColumn2"]), differenceValue, "Difference test", "OutputColumn2")
                    .AreEqual(TestContext.DataRow["OutputColumn3"], divisionValue, "Division test", "OutputColumn3");
            }
        }
    }
}
