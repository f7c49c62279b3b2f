using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RemoteTestRunner.BusinessLogic
{
    [DataContract]
    public class TestClass
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public List<TestMethod> TestMethods { get; set; }
    }
}
