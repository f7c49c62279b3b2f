using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace RemoteTestRunner.UnitTesting
{
    /// <summary>
    /// We need to create a class that follows the traditional .NET Dispose
    /// pattern, as a result of using FxCop, 
    /// which cannot find the "Dispose" method, because we use the "using" construct,
    /// which calls "Dispose" for us. This also makes the interface a bit more
    /// usable / intuitive.
    /// </summary>
    public class MultiAssertTestClassHelper : IDisposable
    {
        private const string MultiAssertFileSuffix = ".MultiAssertOutput.xml";

        public MultiAssertTestClassHelper(string testClassName, string testDirectory)
        {
            TestClass = testClassName;
            // The directory and file name are joined with "." not a path separator. For class
            // "Foo" in "C:\out" this gives "C:\out.Foo.MultiAssertOutput.xml".
            OutputFile = testDirectory + "." + testClassName + MultiAssertFileSuffix;
            Functions = new List<TestMethodHelper>();
        }

        /// <summary>
        /// This indicates where the final persisted multi-assert
        /// test output file will be stored.
        /// </summary>
        public string OutputFile { get; private set; }

        internal string TestClass { get; private set; }

        /// <summary>
        /// This stores all the test functions that executed for one particular test run.
        /// </summary>
        internal IList<TestMethodHelper> Functions { get; private set; }

        /// <summary>
        /// Every helper is kept, so the report includes each data row run, in order.
        /// </summary>
        public TestMethodHelper GetFunctionHelper(TestContext testContext)
        {
            var fn = new TestMethodHelper(testContext);
            Functions.Add(fn);
            return fn;
        }

        public void Dispose()
        {
            try
            {
                // Writing happens here, so the report is produced only when this helper is
                // disposed, after every test method has been run.
                MultiAssertTestXmlRepository.Persist(this, OutputFile);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
