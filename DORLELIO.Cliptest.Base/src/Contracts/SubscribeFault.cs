/*
 * Wraps one ResultMessage in a data-contract class that both WCF and binary serialization can
 * carry.
 */
using System;
using DORLELIO.Cliptest.Base.DataTypes;
using System.Runtime.Serialization;

namespace DORLELIO.Cliptest.Base.Contracts
{
    [DataContract, Serializable]
    public class SubscribeFault
    {
        [DataMember]
        public ResultMessage Message { get; set; }
    }
}
