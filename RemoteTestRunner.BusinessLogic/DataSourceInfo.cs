using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Xml.Schema;


namespace RemoteTestRunner.BusinessLogic
{
    [DataContract]
    public class DataSourceInfo
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string ConnectionStringName { get; set; }
        [DataMember]
        public string DataTableName { get; set; }
        [DataMember]
        public string DataAccessMethod { get; set; }
        [DataMember]
        public string DataSourceBaseUri { get; set; }
        [DataMember]
        public string DataSourcePath { get; set; }
    }
}
