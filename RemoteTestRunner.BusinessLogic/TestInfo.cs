using System;
using System.Runtime.Serialization;


namespace RemoteTestRunner.BusinessLogic
{
    [DataContract()]
    public class TestInfo
    {
        [DataMember]
        public Int32 Id { get; set; }
        [DataMember]
        public Int32 ProjectId { get; set; }
        [DataMember]
        public String Name { get; set; }
        [DataMember]
        public String AssemblyPath { get; set; }
        [DataMember]
        public String ConfigPath { get; set; }
        [DataMember]
        public String CreatedBy { get; set; }
        [DataMember]
        public DateTime CreatedDate { get; set; }
        [DataMember]
        public String ModifiedBy { get; set; }
        [DataMember]
        public DateTime ModifiedDate { get; set; }
    }
}
