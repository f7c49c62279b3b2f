using System;
using System.Data;

namespace RemoteTestRunner.DataAccess
{
    /// <summary>
    /// The test catalogue: the projects and the tests registered under them, kept in the XML file
    /// that DataAccess reads and writes.
    /// </summary>
    public class RTRDataSet : DataSet
    {
        public RTRDataSet()
        {
            DataSetName = "RTRDataSet";
            Project = new DataTable("Project");
            AddIdColumn(Project);
            Project.Columns.Add("Name", typeof(string));
            Tables.Add(Project);
            Test = new TestDataTable();
            Tables.Add(Test);
        }

        public DataTable Project { get; private set; }

        public TestDataTable Test { get; private set; }

        private static void AddIdColumn(DataTable table)
        {
            var id = table.Columns.Add("ID", typeof(int));
            id.AutoIncrement = true;
            id.AutoIncrementSeed = 1;
            table.PrimaryKey = new[] { id };
        }

        public class TestDataTable : DataTable
        {
            public TestDataTable()
                : base("Test")
            {
                AddIdColumn(this);
                Columns.Add("ProjectID", typeof(int));
                Columns.Add("Name", typeof(string));
                Columns.Add("AssemblyPath", typeof(string));
                Columns.Add("ConfigPath", typeof(string));
                Columns.Add("CreatedBy", typeof(string));
                Columns.Add("CreatedDate", typeof(DateTime));
                Columns.Add("ModifiedBy", typeof(string));
                Columns.Add("ModifiedDate", typeof(DateTime));
            }

            public void RemoveTestRow(TestRow row)
            {
                Rows.Remove(row);
            }

            protected override Type GetRowType()
            {
                return typeof(TestRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new TestRow(builder);
            }
        }

        public class TestRow : DataRow
        {
            internal TestRow(DataRowBuilder builder)
                : base(builder)
            {
            }
        }
    }
}
