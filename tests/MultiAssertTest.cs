using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RemoteTestRunner.UnitTesting;

namespace RemoteTestRunner.Tests
{
    [TestClass]
    public class MultiAssertTest
    {
        [TestMethod]
        public void FailedAssertFailsTheMethodOnceAfterEveryAssertIsRecorded()
        {
            var testDir = Path.Combine(Path.GetTempPath(), "rtr-" + Guid.NewGuid().ToString("N"));
            var classHelper = new MultiAssertTestClassHelper("Sample", testDir);
            var row = new DataTable();
            row.Columns.Add("InputColumn", typeof(double));
            row.Columns.Add("OutputColumn1", typeof(double));
            var context = new RowContext("Add", row.Rows.Add(2.0, 5.0));

            var methodHelper = classHelper.GetFunctionHelper(context);
            Assert.AreEqual("2", methodHelper.FieldValue<string>("InputColumn"));
            methodHelper
                .AddInput("InputColumn")
                .AddInput("Absent")
                .AreEqual(4, "Sum", "OutputColumn1")
                .AreEqual(4, "Product", "AbsentColumn")
                .AreEqual(2, 2, "Identity", "Direct");
            try
            {
                methodHelper.Dispose();
                Assert.Fail("Dispose did not fail the method.");
            }
            catch (AssertFailedException ex)
            {
                Assert.AreEqual("1 assert(s) failed.", ex.Message);
            }
            classHelper.Dispose();

            var method = XElement.Load(classHelper.OutputFile).Element("TestMethods").Element("TestMethod");
            File.Delete(classHelper.OutputFile);
            Assert.AreEqual("Add", (string)method.Attribute("Name"));
            var inputs = method.Element("Inputs").Elements().Select(i => i.Attribute("Name").Value + "=" + i.Attribute("Value").Value + ":" + i.Attribute("Missing").Value);
            CollectionAssert.AreEqual(new[] { "InputColumn=2:False", "Absent=missing:True" }, inputs.ToArray());
            var asserts = method.Element("Asserts").Elements().Select(a => a.Attribute("Name").Value + ":" + a.Attribute("Expected").Value + ":" +
                a.Attribute("Actual").Value + ":" + a.Attribute("TestPassed").Value + ":" + a.Attribute("Missing").Value);
            CollectionAssert.AreEqual(new[] { "OutputColumn1:5:4:False:False", "AbsentColumn:missing:4:False:True", "Direct:2:2:True:False" }, asserts.ToArray());
            Assert.AreEqual(1, context.Lines.Count);
        }

        /// <summary>
        /// A test context that hands the helpers one data row of the test's own.
        /// </summary>
        private class RowContext : TestContext
        {
            private readonly DataRow _row;
            private readonly Hashtable _properties = new Hashtable();

            public RowContext(string testName, DataRow row)
            {
                _row = row;
                _properties["TestName"] = testName;
                Lines = new List<string>();
            }

            public List<string> Lines { get; private set; }

            public override IDictionary Properties { get { return _properties; } }

            public override DataRow DataRow { get { return _row; } }

            public override DbConnection DataConnection { get { return null; } }

            public override void Write(string message) { }

            public override void Write(string format, params object[] args) { }

            public override void WriteLine(string message) { Lines.Add(message); }

            public override void WriteLine(string format, params object[] args) { Lines.Add(string.Format(format, args)); }

            public override void AddResultFile(string fileName) { }

            public override void BeginTimer(string timerName) { }

            public override void EndTimer(string timerName) { }
        }
    }
}
