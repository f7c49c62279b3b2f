using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace RemoteTestRunner.UnitTesting
{
    /// <summary>
    /// This class will persist the multi-assert test results
    /// to a well defined XML schema. Further this class
    /// can retrieve that persisted data. Ideally this class
    /// would only have one purpose / responsibility. Unfortunately,
    /// the ad-hoc nature of this engaging approach to testing 
    /// has led to the creation of this class. Perhaps at a later
    /// point in time we can factor this class into a more
    /// appropriate implementation.
    /// </summary>
    internal static class MultiAssertTestXmlRepository
    {
        /// <summary>
        /// It is the responsibility of the developer to make
        /// sure that their provided ouput file name / path
        /// is accessible, i.e. not locked for write access
        /// for example.
        /// </summary>
        internal static void Persist(MultiAssertTestClassHelper results, string outputPath)
        {
            var testClassResultElement =
                new XElement(
                    "TestClassResults",
                    new XAttribute("Name", results.TestClass));

            // Summaries are per method name; a data-driven method that ran many rows appears once.
            var testMethods = (from f in results.Functions
                               select f.TestMethodName).Distinct();

            var testMethodsSummaryElement = new XElement("TestMethodsSummary");
            foreach (var function in testMethods)
            {
                var testMethodSummaryElement = new XElement("TestMethodSummary", new XAttribute("Name", function));
                // The summary uses only the first run's inputs and asserts, assuming every row
                // records the same names.
                var fn = results.Functions.First((f) => f.TestMethodName == function);

                #region Test Inputs Summary Section

                var testMethodSummaryInputs = new XElement("InputsSummary");
                testMethodSummaryInputs.Add(from input in fn.Inputs
                                            select new XElement("InputSummary",
                                                new XAttribute("Name", input.Name),
                                                new XAttribute("Missing", input.Missing.ToString())));
                testMethodSummaryElement.Add(testMethodSummaryInputs);

                #endregion

                #region Test Asserts Summary Section

                var testMethodSummaryAsserts = new XElement("AssertsSummary");
                testMethodSummaryAsserts.Add(from assert in fn.Asserts
                                             select new XElement("AssertSummary",
                                                 new XAttribute("Name", assert.AssertName),
                                                 new XAttribute("Missing", assert.Missing.ToString())));
                testMethodSummaryElement.Add(testMethodSummaryAsserts);

                #endregion

                testMethodsSummaryElement.Add(testMethodSummaryElement);
            }
            testClassResultElement.Add(testMethodsSummaryElement);

            var testMethodsElement = new XElement("TestMethods");
            // Unlike the summary, every run is written, so a data-driven method produces one
            // TestMethod element per row.
            foreach (var function in results.Functions)
            {
                var testMethodElement = new XElement("TestMethod", new XAttribute("Name", function.TestMethodName));

                #region Test Inputs Section

                var testMethodInputs = new XElement("Inputs");

                testMethodInputs.Add(from input in function.Inputs
                                     select new XElement("Input",
                                         new XAttribute("Name", input.Name),
                                         new XAttribute("Value", input.Value),
                                         new XAttribute("Missing", input.Missing.ToString())
                                         ));
                testMethodElement.Add(testMethodInputs);

                #endregion

                #region Test Asserts Section

                var testMethodAsserts = new XElement("Asserts");
                foreach (var assert in function.Asserts)
                {
                    var testAssert = new XElement("Assert",
                        new XAttribute("Name", assert.AssertName),
                        new XAttribute("Expected", assert.Expected),
                        new XAttribute("Actual", assert.Actual),
                        new XAttribute("TestPassed", assert.TestPassed.ToString()),
                        new XAttribute("Message", assert.Message),
                        new XAttribute("Missing", assert.Missing.ToString()));

                    if (assert.ResultException != null)
                    {
                        testAssert.Add(
                            new XElement("ErrorException",
                                new XAttribute("Message", assert.ResultException.Message),
                                new XAttribute("Full", assert.ResultException.ToString())));
                    }
                    //End if
                    testMethodAsserts.Add(testAssert);
                }
                //End foreach
                testMethodElement.Add(testMethodAsserts);

                #endregion

                testMethodsElement.Add(testMethodElement);
            }
            testClassResultElement.Add(testMethodsElement);

            // ASCII output writes any non-ASCII character in values or messages as '?'.
            using (var testOutputXmlfile = new XmlTextWriter(outputPath, Encoding.ASCII))
            {
                // WriteTo emits only the root element, with no XML declaration.
                testClassResultElement.WriteTo(testOutputXmlfile);
                testOutputXmlfile.Close();
            }
        }
    }
    //End MultiAssertTestXmlRepository
}
