using System;
using System.Data;
using System.IO;

namespace RemoteTestRunner.DataAccess
{
    /// <summary>
    /// Keeps one typed dataset in memory, backed by an XML file at the given path, and writes the
    /// whole dataset back to that file on each save.
    /// </summary>
    public class DataAccess
    {
        private RTRDataSet _dataSet;
        private string _dataPath;

        public DataAccess(string path)
        {
            _dataPath = path;
            // Loading in the constructor means a missing file is created at once, holding an empty
            // dataset with its schema.
            Load();
        }

        public void Load()
        {
            _dataSet = new RTRDataSet();
            if (File.Exists(_dataPath))
            {
                // ReadSchema reads the inline schema that Save writes with WriteSchema.
                _dataSet.ReadXml(_dataPath, XmlReadMode.ReadSchema);
            }
            else
            {
                _dataSet = new RTRDataSet();
                Save();
            }
        }

        public void Save()
        {
            // AcceptChanges clears the row states before writing, so rows removed in memory are
            // gone from the file.
            _dataSet.AcceptChanges();
            _dataSet.WriteXml(_dataPath, XmlWriteMode.WriteSchema);
        }

        public DataTable GetProjects()
        {
            return _dataSet.Project;
        }

        public DataTable GetTests()
        {
            return _dataSet.Test;
        }

        public DataRow GetTestRow(int testId)
        {
            DataRow[] testRows = _dataSet.Test.Select("ID = " + testId.ToString());
            // Returns null when no test has this ID.
            if (testRows.Length == 0) return null;
            return testRows[0];
        }

        public void DeleteTest(int testId)
        {
            DataRow[] testRows = _dataSet.Test.Select("ID = " + testId.ToString());
            if (testRows.Length > 0) 
                _dataSet.Test.RemoveTestRow((RTRDataSet.TestRow)testRows[0]);
            // Every deletion persists the whole dataset at once.
            Save();
        }

        public DataSet GetTestData()
        {
            // Reads a separate copy from disk, so edits to the returned tables do not touch the
            // cached dataset until SaveTestData is called.
            DataSet inDataset = new RTRDataSet();
            if (File.Exists(_dataPath))
            {
                inDataset.ReadXml(_dataPath, XmlReadMode.ReadSchema);
            }
            else
            {
                inDataset = new RTRDataSet();
                Save();
            }
            // Namespace is cleared, and the tables are copied into an untyped DataSet.
            inDataset.Namespace = string.Empty;

            DataSet outDataset = new DataSet();
            foreach (DataTable dataTable in inDataset.Tables)
            {
                outDataset.Tables.Add(dataTable.Copy());
            }
            return outDataset;
        }

        public void SaveTestData(DataSet dataSet)
        {
                dataSet.AcceptChanges();
                dataSet.WriteXml(_dataPath, XmlWriteMode.WriteSchema);
                // Reloading replaces the cached dataset with what was just written.
                this.Load();
        }

        public DataRow GetProject(int projectId)
        {
            DataRow[] projectRows = _dataSet.Tables["Project"].Select("ID = " + projectId);
            // Unlike GetTestRow, this throws both for no match and for more than one match.
            if (projectRows.Length != 1)
            {
                throw new ArgumentOutOfRangeException("projectId", "The specified Project ID was not found.");
            }
            else
            {
                return projectRows[0];
            }
        }
    }
}
