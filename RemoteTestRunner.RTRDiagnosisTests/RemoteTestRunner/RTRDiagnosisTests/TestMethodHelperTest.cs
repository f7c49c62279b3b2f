/*
 * Unit tests that pin down how TestMethodHelper's static conversion routines treat database-style
 * values. The routines are EnumParseInternal, ParseInternal, CastHelperInternal and
 * FieldValueInternal. The tests fix what each returns for null and DBNull, for value types and
 * their nullable forms, and for strings such as "5" and "5.0". They also cover case handling in
 * enum parsing and the exception types for a bad enum name and for an unsupported target type.
 * MyEnum supplies a small enum to parse into, and each test calls the helper directly and compares
 * with Assert.AreEqual.
 */
using System;
using System.Collections;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RemoteTestRunner.UnitTesting;

namespace RemoteTestRunner.RTRDiagnosisTests
{
    /// <summary>
    ///This is a test class for TestMethodHelperTest and is intended
    ///to contain all TestMethodHelperTest Unit Tests
    ///</summary>
    [TestClass()]
    public class TestMethodHelperTest
    {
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

        /// <summary>
        /// Sample Enumerable
        /// </summary>
        public enum MyEnum { A, B, C };

        /// <summary>
        ///A test for EnumParseInternal
        ///</summary>
        [TestMethod()]
        [DeploymentItem("RemoteTestRunner.UnitTesting.dll")]
        public void EnumParseInternalTest()
        {
            MyEnum expected = MyEnum.C;
            MyEnum actual;

            // The third argument is the fallback. DBNull yields C here and A in the next call,
            // which shows the fallback is returned rather than a fixed member.
            actual = TestMethodHelper.EnumParseInternal<MyEnum>(System.DBNull.Value, false, MyEnum.C);
            Assert.AreEqual(expected, actual);

            // Valid Non-Ignore case, DB null
            expected = MyEnum.A;
            actual = TestMethodHelper.EnumParseInternal<MyEnum>(System.DBNull.Value, false, MyEnum.A);
            Assert.AreEqual(expected, actual);

            // Valid Non-Ignore case
            actual = TestMethodHelper.EnumParseInternal<MyEnum>(" ", false, MyEnum.A);
            // A whitespace-only string is treated like a missing value and returns the fallback A.
            Assert.AreEqual(expected, actual);

            // Valid Non-Ignore case, null
            actual = TestMethodHelper.EnumParseInternal<MyEnum>(null, false, MyEnum.A);
            Assert.AreEqual(expected, actual);

            // Valid Ignore case
            expected = MyEnum.B;
            // With ignoreCase set to true, lower-case "b" maps to B.
            // EnumParseInternalExceptionTest shows that the same input with false throws.
            actual = TestMethodHelper.EnumParseInternal<MyEnum>("b", true, MyEnum.A);
            Assert.AreEqual(expected, actual);
        }

        /// <summary>
        ///A test for EnumParseInternal
        ///</summary>
        [TestMethod()]
        [DeploymentItem("RemoteTestRunner.UnitTesting.dll")]
        [ExpectedException(typeof(System.ArgumentException))]
        public void EnumParseInternalExceptionTest()
        {
            // Invalid Non-Ignore case
            MyEnum expected = MyEnum.C;
            expected = MyEnum.A;
            // The test passes only if this call throws ArgumentException itself, because
            // ExpectedException does not accept derived types by default. The Assert below is
            // never reached.
            MyEnum actual = TestMethodHelper.EnumParseInternal<MyEnum>("b", false, MyEnum.A);
            Assert.AreEqual(expected, actual);
        }

        /// <summary>
        ///A test for ParseInternal
        ///</summary>
        [TestMethod()]
        public void ParseInternalTest()
        {
            // Bool
            bool expected = false;
            bool actual;
            // Both null and DBNull give default(bool), which is false.
            actual = TestMethodHelper.ParseInternal<bool>(null);
            Assert.AreEqual(expected, actual);

            actual = TestMethodHelper.ParseInternal<bool>(System.DBNull.Value);
            Assert.AreEqual(expected, actual);

            // Bool?
            bool? expectedNullable = null;
            bool? actualNullable;
            // For a nullable target, null and DBNull give null rather than false.
            actualNullable = TestMethodHelper.ParseInternal<bool?>(null);
            Assert.AreEqual(expectedNullable, actualNullable);

            actualNullable = TestMethodHelper.ParseInternal<bool?>(System.DBNull.Value);
            Assert.AreEqual(expectedNullable, actualNullable);
        }

        /// <summary>
        /// Strings
        /// </summary>
        [TestMethod()]
        public void ParseInternalStringTest()
        {
            string expected = "abc";
            string actual;
            object o = "abc";
            // A string target passes the value through unchanged.
            actual = TestMethodHelper.ParseInternal<string>(o);
            Assert.AreEqual(expected, actual);
        }
        /// <summary>
        /// Generic Enum
        /// </summary>
        [TestMethod()]
        public void ParseInternalEnumTest()
        {
            MyEnum expected = MyEnum.A;
            // Unlike EnumParseInternal with ignoreCase false, the generic path parses lower-case
            // "a" to A.
            MyEnum actual = TestMethodHelper.ParseInternal<MyEnum>("a");
            Assert.AreEqual(expected, actual);
        }

        /// <summary>
        /// Unsupported type
        /// </summary>
        [TestMethod()]
        [ExpectedException(typeof(System.InvalidOperationException))]
        public void ParseInternalExceptionTest()
        {
            ArrayList expected = new ArrayList();
            // ArrayList is not a supported target, so the call must throw
            // InvalidOperationException and the Assert is never reached.
            ArrayList actual = TestMethodHelper.ParseInternal<ArrayList>("abc");
            Assert.AreEqual(expected, actual);
        }

        /// <summary>
        ///A test for CastHelperInternal
        ///</summary>
        public void CastHelperInternalTestHelper<T>()
        {
            object dbValue = null;
            T expected = default(T);
            T actual;
            actual = TestMethodHelper.CastHelperInternal<T>(dbValue);
            Assert.AreEqual(expected, actual);
            Assert.Inconclusive("Verify the correctness of this test method.");
        }

        /// <summary>
        /// A test for CastHelperInternal
        /// </summary>
        [TestMethod()]
        public void CastHelperInternalTest()
        {
            decimal expected = 0.0M;
            decimal actual;
            // null and DBNull both become default(decimal), which is 0.
            actual = TestMethodHelper.CastHelperInternal<decimal>(null);
            Assert.AreEqual(expected, actual);

            actual = TestMethodHelper.CastHelperInternal<decimal>(DBNull.Value);
            Assert.AreEqual(expected, actual);

            expected = 5;

            actual = TestMethodHelper.CastHelperInternal<decimal>(5M);
            Assert.AreEqual(expected, actual);

            actual = TestMethodHelper.CastHelperInternal<decimal>("5");
            Assert.AreEqual(expected, actual);

            // "5.0" parses to 5.0M, which still equals 5M because decimal equality ignores scale.
            actual = TestMethodHelper.CastHelperInternal<decimal>("5.0");
            Assert.AreEqual(expected, actual);
        }

        /// <summary>
        /// A test for CastHelperInternal with a nullable type
        /// </summary>
        [TestMethod()]
        public void CastHelperInternalNullableTest()
        {
            decimal? expected = null;

            decimal? actual;

            // For decimal?, null and DBNull stay null. The boxed 5M and the strings "5" and "5.0"
            // all become 5.
            actual = TestMethodHelper.CastHelperInternal<decimal?>(null);
            Assert.AreEqual(expected, actual);

            actual = TestMethodHelper.CastHelperInternal<decimal?>(DBNull.Value);
            Assert.AreEqual(expected, actual);

            expected = 5;

            actual = TestMethodHelper.CastHelperInternal<decimal?>(5M);
            Assert.AreEqual(expected, actual);

            actual = TestMethodHelper.CastHelperInternal<decimal?>("5");
            Assert.AreEqual(expected, actual);

            actual = TestMethodHelper.CastHelperInternal<decimal?>("5.0");
            Assert.AreEqual(expected, actual);
        }

        /// <summary>
        /// A test for FieldValueInternal
        /// </summary>
        [TestMethod()]
        public void FieldValueInternalTest()
        {
            decimal expected = 0.0M;
            decimal actual;
            // FieldValueInternal is held to the same results as CastHelperInternal for the same
            // inputs.
            actual = TestMethodHelper.FieldValueInternal<decimal>(null);
            Assert.AreEqual(expected, actual);

            actual = TestMethodHelper.FieldValueInternal<decimal>(DBNull.Value);
            Assert.AreEqual(expected, actual);

            expected = 5;

            actual = TestMethodHelper.FieldValueInternal<decimal>(5M);
            Assert.AreEqual(expected, actual);

            actual = TestMethodHelper.FieldValueInternal<decimal>("5");
            Assert.AreEqual(expected, actual);

            actual = TestMethodHelper.FieldValueInternal<decimal>("5.0");
            Assert.AreEqual(expected, actual);
        }

        /// <summary>
        /// A test for FieldValueInternal with a nullable decimal
        /// </summary>
        [TestMethod()]
        public void FieldValueInternalNullableTest()
        {
            decimal? expected = null;

            decimal? actual;

            actual = TestMethodHelper.FieldValueInternal<decimal?>(null);
            Assert.AreEqual(expected, actual);

            actual = TestMethodHelper.FieldValueInternal<decimal?>(DBNull.Value);
            Assert.AreEqual(expected, actual);

            expected = 5;

            actual = TestMethodHelper.FieldValueInternal<decimal?>(5M);
            Assert.AreEqual(expected, actual);

            actual = TestMethodHelper.FieldValueInternal<decimal?>("5");
            Assert.AreEqual(expected, actual);

            actual = TestMethodHelper.FieldValueInternal<decimal?>("5.0");
            Assert.AreEqual(expected, actual);
        }

        /// <summary>
        /// A test for FieldValueInternal with a nullable double
        /// </summary>
        [TestMethod()]
        public void FieldValueInternalNullableDoubleTest()
        {
            double? expected = null;

            double? actual;

            actual = TestMethodHelper.FieldValueInternal<double?>(null);
            Assert.AreEqual(expected, actual);

            actual = TestMethodHelper.FieldValueInternal<double?>(DBNull.Value);
            Assert.AreEqual(expected, actual);

            expected = 5;

            // A boxed double, 5.0, and the strings "5" and "5.0" all equal the int 5 lifted to
            // double? 5.0.
            actual = TestMethodHelper.FieldValueInternal<double?>(5.0);
            Assert.AreEqual(expected, actual);

            actual = TestMethodHelper.FieldValueInternal<double?>("5");
            Assert.AreEqual(expected, actual);

            actual = TestMethodHelper.FieldValueInternal<double?>("5.0");
            Assert.AreEqual(expected, actual);
        }
    }
}
