using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace RemoteTestRunner.UnitTesting
{
    /// <summary>
    /// We need to create a class that follows the traditional .NET Dispose pattern,
    /// as a result of using FxCop, 
    /// which cannot find the "Dispose" method, because we use the "using" construct
    /// which calls "Dispose" for us.
    /// </summary>
    public class TestMethodHelper : IDisposable
    {
        /// <summary>
        /// All column lookups read the current row of this context, so one helper serves exactly
        /// one data row.
        /// </summary>
        private readonly TestContext _testContext;

        /// <summary>
        /// Store every input in an instance variable.
        /// </summary>
        internal IList<Input> Inputs { get; private set; }

        /// <summary>
        /// Store the test method name. This does not use the attribute meta-data
        /// so there is no method requirement that we follow the convention of
        /// "[Function name]_[Some usefull description]". Instead we use the 
        /// actual test method's name.
        /// </summary>
        internal string TestMethodName { get; private set; }

        /// <summary>
        /// Store every assert state in an instance variable.
        /// </summary>
        internal IList<AssertResult> Asserts { get; private set; }

        /// <summary>
        /// Stoer the missing asserts in an instance variable.
        /// </summary>
        internal IList<AssertResult> MissingAsserts { get; private set; }

        /// <summary>
        /// Counts every failed or errored assert; Dispose throws if it is above zero, so all
        /// asserts run before the test fails.
        /// </summary>
        private int _failureCount;
        /// <summary>
        /// Only the keys matter; the values are always null. Names that reach AreEqualInternal must
        /// be unique per helper.
        /// </summary>
        private readonly Dictionary<string, object> _uniqueAsserts;

        /// <summary>
        /// Internal so helpers are created through MultiAssertTestClassHelper.GetFunctionHelper,
        /// which also registers them for the report.
        /// </summary>
        internal TestMethodHelper(TestContext testContext)
        {
            _uniqueAsserts = new Dictionary<string, object>();
            Asserts = new List<AssertResult>();
            Inputs = new List<Input>();
            _testContext = testContext;
            _failureCount = 0;
            // Taken from the context at construction, so the name is fixed for the helper's
            // lifetime.
            TestMethodName = testContext.TestName;
        }

        #region Inputs

        /// <summary>Add an input name-key value pair.
        ///          The 'Missing' data member will be false.
        ///          This is the normal intended use.</summary>
        /// <param name="key">Name of the input.</param>
        /// <param name="value">The input field's value.</param>
        ///  <returns>This test method helper to allow call chaining.</returns>
        public TestMethodHelper AddInput(string key, object value)
        {
            // A null value throws here, so pass DBNull or a placeholder rather than null.
            Inputs.Add(new Input() { Name = key, Value = value.ToString(), Missing = false });
            return this;
        }

        /// <summary>
        /// Add the data column value to the list of inputs. If the 
        /// data column does not exist, 'Missing' will be true.
        /// </summary>
        /// <param name="columnName">Name of the field value to look up.</param>
        /// <returns>This test method helper to allow call chaining.</returns>
        public TestMethodHelper AddInput(string columnName)
        {
            if (ColumnExists(columnName))
            {
                Inputs.Add(new Input() { Name = columnName, Value = _testContext.DataRow[columnName].ToString(), Missing = false });
            }
            else
            {
                // The literal "missing" is only a display value; consumers should test the Missing
                // flag, since a real column may hold the same text.
                Inputs.Add(new Input() { Name = columnName, Value = "missing", Missing = true });
            }
            return this;
        }

        /// <summary>
        /// Add the data column value to the list of inputs while also
        /// assigning the value to a destination variable. If the data column does 
        /// not exist, 'Missing' will be true.
        /// </summary>
        /// <typeparam name="T">T</typeparam>
        /// <param name="columnName">Name of the field value to look up and add to Inputs.</param>
        /// <param name="destination">
        /// The destination is to be assigned the data column's value
        /// and then used at a later point in time.</param>
        ///  <returns>This test method helper to allow call chaining.</returns>
        public TestMethodHelper AddInput<T>(string columnName, ref T destination)
        {
            if (ColumnExists(columnName))
            {
                var columnValue = _testContext.DataRow[columnName];
                Inputs.Add(new Input() { Name = columnName, Value = columnValue.ToString(), Missing = false });
                // Conversion runs after the input is recorded, so a failing conversion still
                // leaves the input in the list.
                destination = FieldValueInternal<T>(columnValue); 
            }
            else
            {
                // The destination is left untouched, so its prior value acts as the default for a
                // missing column.
                Inputs.Add(new Input() { Name = columnName, Value = "missing", Missing = true });
            }
            return this;
        }

        #endregion

        #region Asserts

        /// <summary>
        /// This assert compares the expected value obtained from a tabular datasource
        /// against the actual value obtained from a system method under test.
        /// </summary>
        /// <typeparam name="T">T</typeparam>
        /// <param name="actual">Actual</param>
        /// <param name="message">Message</param>
        /// <param name="columnName">Column Name</param>
        ///  <returns>This test method helper to allow call chaining.</returns>
        public TestMethodHelper AreEqual<T>(T actual, string message, string columnName)
        {
            if (ColumnExists(columnName))
            {
                var columnValue = _testContext.DataRow[columnName];
                // Recorded before conversion so that a conversion failure still appears in the
                // report with its exception.
                var assertResult = new AssertResult(columnValue.ToString(), actual.ToString(), columnName, message, false);
                Asserts.Add(assertResult);
                try
                {
                    // A DBNull cell becomes default(T), so an empty column compares equal to 0,
                    // false or null.
                    T val = FieldValueInternal<T>(columnValue);
                    AreEqualInternal(val, actual, assertResult);
                }
                catch (Exception ex)
                {
                    assertResult.TestPassed = false;
                    assertResult.ResultException = ex;
                    _failureCount++;
                    _testContext.WriteLine("Assert failed: " + ex.Message);
                }
                return this;
            }

            // A missing column is marked failed but does not increase the failure count, so
            // Dispose will not throw for it, and its name is not checked for uniqueness.
            var missingAssertResult = new AssertResult("missing", actual.ToString(), columnName, message, true) { TestPassed = false };
            Asserts.Add(missingAssertResult);
            return this;
        }

        /// <summary>
        /// This assert compares the expected value obtained from a tabular datasource
        /// against the actual value obtained from a system method under test.
        /// </summary>
        /// <typeparam name="T">T</typeparam>
        /// <param name="expected">The expected value from some test-case data column.</param>
        /// <param name="actual">The actual value from some system method under test.</param>
        /// <param name="message">A string to dispaly with the assert result.</param>
        ///  <returns>This test method helper to allow call chaining.</returns>
        /// <param name="assertName">The name of the current assert operation.</param>
        public TestMethodHelper AreEqual<T>(object expected, T actual, string message, string assertName)
        {
            var assertResult = new AssertResult(expected.ToString(), actual.ToString(), assertName, message, false);
            Asserts.Add(assertResult);
            try
            {
                // Only a direct cast is tried here; unlike the column overload there is no
                // fallback to Parse, so an int expected against a long actual fails as a cast
                // error.
                var expectedValue = CastHelperInternal<T>(expected);
                AreEqualInternal(expectedValue, actual, assertResult);
            }
            catch (InvalidCastException ex)
            {
                // Rewrapped to name both types, keeping the original as the inner exception.
                var castException = new InvalidCastException(
                        "Cannot cast 'expected' type of " +
                        expected.GetType().Name + " to 'actual' type of " +
                        typeof(T).Name + ".", ex);
                assertResult.TestPassed = false;
                assertResult.ResultException = castException;
                _failureCount++;
                _testContext.WriteLine("Assert failed: " + castException.Message);
            }
            catch (Exception ex)
            {
                assertResult.TestPassed = false;
                assertResult.ResultException = ex;
                _failureCount++;
                _testContext.WriteLine("Assert failed: " + ex.Message);
            }

            return this;
        }

        /// <summary>
        /// This assert compares the expected value obtained from a tabular datasource
        /// against the actual value obtained from a system method under test.
        /// </summary>
        /// <typeparam name="T">T</typeparam>
        /// <param name="expected">The expected value from some test-case data column.</param>
        /// <param name="actual">The actual value from some system method under test.</param>
        /// <param name="message">A string to dispaly with the assert result.</param>
        ///  <returns>This test method helper to allow call chaining.</returns>
        /// <param name="assertName">The name of the current assert operation.</param>
        public TestMethodHelper AreEqual<T>(T expected, T actual, string message, string assertName)
        {
            var assertResult = new AssertResult(expected.ToString(), actual.ToString(), assertName, message, false);
            Asserts.Add(assertResult);
            // No try here; a null expected or actual throws from ToString above, before anything
            // is recorded.
            AreEqualInternal(expected, actual, assertResult);
            
            return this;
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Looks up the column's value in the data row and converts it
        /// using FieldValueInternal.
        /// </summary>
        public T FieldValue<T>(string columnName)
        {
            // Throws if the column is absent; use the ref overload or ColumnExists to tolerate
            // missing columns.
            return FieldValueInternal<T>(_testContext.DataRow[columnName]);
        }

        /// <summary>
        /// Only assigns to the 'destination' if the column exists in the
        /// datarow. If the column doesn't exist, the 'destination' parameter
        /// is unaffected.
        /// </summary>
        public void FieldValue<T>(string columnName, ref T destination)
        {
            if (ColumnExists(columnName))
            {
                destination = FieldValue<T>(columnName);
            }
        }

        /// <summary>
        /// Returns true if the columm name passed in exists in the data row.
        /// </summary>
        public bool ColumnExists(string columnName)
        {
            return _testContext.DataRow.Table.Columns.Contains(columnName);
        }

        /// <summary>
        /// Parses an enum value. An enum can ignore case.
        /// </summary>
        public T EnumParse<T>(string columnName, T defaultIfNullOrEmpty)
        {
            // Case-sensitive by default.
            return EnumParse(columnName, false, defaultIfNullOrEmpty);
        }

        /// <summary>
        /// Parses an enum value. An enum can ignore case.
        /// </summary>
        public T EnumParse<T>(string columnName, bool ignoreCase, T defaultIfNullOrEmpty)
        {
            var columnValue = _testContext.DataRow[columnName];
            return EnumParseInternal<T>(columnValue, ignoreCase, defaultIfNullOrEmpty);
        }

        #endregion

        #region Internals

        /// <summary>
        /// Parses an enum value. An enum can ignore case.
        /// If the string value is null we return the 'defaultIfNullOrEmpty' instead.
        /// </summary>
        internal static T EnumParseInternal<T>(object columnValue, bool ignoreCase, T defaultIfNullOrEmpty)
        {
            if (columnValue == DBNull.Value || columnValue == null)
            {
                return defaultIfNullOrEmpty;
            }

            var text = columnValue.ToString();
            // Spaces are removed before parsing, so "Not Started" matches a member named
            // NotStarted.
            text = text.Replace(" ", "");

            if (string.IsNullOrEmpty(text))
            {
                return defaultIfNullOrEmpty;
            }

            // Throws ArgumentException for unknown names; whitespace-only input returns the
            // default instead.
            return (T)Enum.Parse(typeof(T), text, ignoreCase);
        }

        /// <summary>
        /// The data reader will return a DBNull for all fields. Rather than
        /// using the Convert.ToXXX, which loses extra information about the
        /// returned value, we use the well established casting convention.
        /// If we are returned a DBNull we simply default that value for the 
        /// expected type. In the case of a nullable type that would be null.
        /// If the value type is something that cannot be set to null, manage
        /// that externally according to the test requirements, i.e. set the
        /// destination variable before using this method.
        /// </summary>
        internal static T FieldValueInternal<T>(object columnValue)
        {
            if (columnValue == DBNull.Value || columnValue == null)
            {
                return default(T);
            }

            // A cast is tried first because it keeps the exact boxed value; only a type mismatch
            // falls back to parsing text.
            try
            {
                return CastHelperInternal<T>(columnValue);
            }
            catch (InvalidCastException)
            {
                return ParseInternal<T>(columnValue);
            }
        }

        /// <summary>
        /// Casting works for 'numeric' types but breaks
        /// for decimal types. 
        /// </summary>
        internal static T CastHelperInternal<T>(object columnValue)
        {
            //damn decimal type! TypeCode simply won't cut it.
            if (columnValue == DBNull.Value || columnValue == null)
            {
                return default(T);
            }

            // Unboxing needs the exact type, so a double or int cell cannot be cast to decimal;
            // Convert handles that. For decimal? a null cell is already handled above.
            if (typeof(T) == typeof(decimal) || typeof(T) == typeof(decimal?))
            {
                return (T)((object)Convert.ToDecimal(columnValue));
            }

            // Unboxing to a different numeric type, such as an int cell to long, throws
            // InvalidCastException, which callers catch to try parsing.
            return (T)columnValue;
        }

        /// <summary>
        /// A last, but very useful resort, is to employ the type's
        /// Parse member, if any to compensate for the casting logic issues.
        /// For example the returned container type for a field value
        /// could be an integer and the expected type to be 
        /// assigned is a decimal. The parse method
        /// will perform as expected in these sorts of cases.
        /// </summary>
        internal static T ParseInternal<T>(object columnValue)
        {
            if (columnValue == DBNull.Value || columnValue == null)
            {
                return default(T);
            }

            var parseParamTypes = new[] { typeof(string) };
            // Enums are parsed case-insensitively here, and blank text yields default(T).
            if (typeof(T).IsEnum)
            {
                return EnumParseInternal<T>(columnValue, true, default(T));
            }

            if (typeof(T) == typeof(string))
            {
                // A non-string value, such as a number or date, is converted to its text.
                return (T)(object)columnValue.ToString();
            }

            var returnType = typeof(T);
            // Nullable<T> has no Parse of its own, so the underlying type's Parse is used; the
            // boxed result casts back to T? directly.
            if (typeof(T).IsGenericType && typeof(T).GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                returnType = typeof(T).GetGenericArguments()[0];
            }

            if (returnType.GetMethod("Parse", parseParamTypes) != null)
            {
                var parse = returnType.GetMethod("Parse", parseParamTypes);
                var parms = new[] { columnValue.ToString() };
                // Parse is static, so the target argument is ignored. Parse errors come wrapped in
                // TargetInvocationException.
                return (T)parse.Invoke(returnType, parms);
            }

            throw new InvalidOperationException("A parse method is not available for the type: " + typeof(T).Name + ".");
        }

        /// <summary>
        /// This works for all sane type conversions.
        /// That is the actual value from invoking a system method
        /// can be of the type expected type. However, the expected value
        /// comes from a tabular datasource.
        /// The actual values are cast to the expected datasource type.
        /// So for example the expected value from a tabular datasource
        /// might be a string while the actual retruned value from a system
        /// method is an integer. Since there is no way to know at compile time
        /// what the actual return type of a particular system method being
        /// invoked we need to "trust" the testing developer to under-
        /// stand what the actual return type is, and define expected data values
        /// that make sense, and is assertible.
        /// </summary>
        internal void AreEqualInternal<T>(T expected, T actual, AssertResult assertResult)
        {
            try
            {
                // Duplicate names would make report entries ambiguous, so a repeat counts as a
                // failure rather than being compared.
                if (_uniqueAsserts.ContainsKey(assertResult.AssertName))
                {
                    throw new ArgumentException("Assert names must be unique within a test method.", "assertResult");

                }
                _uniqueAsserts.Add(assertResult.AssertName, null);
                
                // Uses object Equals, so for example 1 and 1.0 in different types are not equal.
                Assert.AreEqual(expected, actual, assertResult.Message);
                assertResult.TestPassed = true;
            }
            catch (AssertFailedException ex)
            {
                // The assert message is logged but not kept as ResultException, so plain
                // mismatches show no ErrorException in the report.
                assertResult.TestPassed = false;
                _failureCount++;
                _testContext.WriteLine("Assert failed: " + ex.Message);
            }
            catch (Exception ex)
            {
                assertResult.TestPassed = false;
                assertResult.ResultException = ex;
                _failureCount++;
                _testContext.WriteLine("Assert failed: " + ex.Message);
            }
        }
        #endregion

        public void Dispose()
        {
            // Throwing from Dispose at the end of a using block fails the test once, after every
            // assert has run and been recorded.
            if (_failureCount > 0)
            {
                throw new AssertFailedException(_failureCount + " assert(s) failed.");
            }
        }

        /// <summary>
        /// This class is designed to hold test assert results,
        /// for use in multi-assert unit tests.
        /// It is not part of the public interface. It is for
        /// internal use only.
        /// </summary>
        internal class AssertResult
        {
            internal AssertResult(string expected, string actual, string assertName, string message, bool missing)
            {
                Expected = expected;
                Actual = actual;
                AssertName = assertName;
                Message = message;
                Missing = missing;
            }
            public string Expected { get; set; }
            public string Actual { get; set; }
            public string AssertName { get; set; }
            public string Message { get; set; }
            public bool TestPassed { get; set; }
            public Exception ResultException { get; set; }

            /// <summary>
            /// This indicates if the the data collection / data row does 
            /// not contain the data column for the expected field name being
            /// queried for.
            /// </summary>
            public bool Missing { get; set; }
        }

        /// <summary>
        /// One recorded test input; Value is the text form used in the report.
        /// </summary>
        internal class Input
        {
            public string Name { get; set; }
            public string Value { get; set; }
            public bool Missing { get; set; }
        }
    }
}
