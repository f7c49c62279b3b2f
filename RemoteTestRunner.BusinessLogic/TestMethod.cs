/*
 * Carries one test method's name across the WCF service boundary.
 */
using System.Runtime.Serialization;

namespace RemoteTestRunner.BusinessLogic
{
    [DataContract]
    public class TestMethod
    {
        [DataMember]
        public string Name { get; set; }
    }
}
