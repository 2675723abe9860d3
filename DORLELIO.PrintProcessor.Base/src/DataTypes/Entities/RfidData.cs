/*
 * Describes the RFID part of a print job, and the per-label RFID configuration, as classes for
 * XmlSerializer, with elements named after the properties. Every nested object is created by its
 * property initializer, so a new RfidData already holds EpcMem, its EpcMemoryRawData and that
 * object's Pc. Code can therefore set deep values without null checks. The nullable flags and
 * padding can stay unset, which is distinct from false or a chosen padding.
 */
using System;
using System.Xml.Serialization;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;

namespace DORLELIO.PrintProcessor.Base.DataTypes.Entities
{
    /// <summary>RFID part of a print job (element RfidData): EPC and user memory, passwords.</summary>
    [Serializable]
    [XmlRoot(ElementName = "RfidData")]
    public class RfidData
    {
        public EpcMem EpcMem { get; set; } = new EpcMem();
        public UserMemoryRawData UserMemoryRawData { get; set; } = new UserMemoryRawData();
        public string AccessPassword { get; set; }
        public string KillPassword { get; set; }
    }

    [Serializable]
    public class EpcMem
    {
        public EpcMemoryRawData EpcMemoryRawData { get; set; } = new EpcMemoryRawData();
    }

    [Serializable]
    public class EpcMemoryRawData
    {
        /// <summary>
        /// EPC memory and user memory carry the same data fields; only the EPC side also has the
        /// protocol control bits.
        /// </summary>
        public string RawData { get; set; }
        public bool GenerateFromFile { get; set; }
        public bool? Permalock { get; set; }
        public bool? EndOfTransmission { get; set; }
        public Padding? PaddingOfData { get; set; }
        public Pc Pc { get; set; } = new Pc();
    }

    [Serializable]
    public class UserMemoryRawData
    {
        public string RawData { get; set; }
        public bool GenerateFromFile { get; set; }
        public bool? Permalock { get; set; }
        public bool? EndOfTransmission { get; set; }
        public Padding? PaddingOfData { get; set; }
    }

    /// <summary>EPC protocol control bits.</summary>
    [Serializable]
    public class Pc
    {
        public bool? UseProtocolControl { get; set; }
        public bool? Um { get; set; }
        public bool? Xpc { get; set; }
        public bool? T { get; set; }
        public string AfiString { get; set; }
    }

    /// <summary>Per-label RFID options, kept as XML in "&lt;label&gt;.config" beside the template.</summary>
    [Serializable]
    [XmlRoot(ElementName = "RfidConfig")]
    public class RfidConfig
    {
        public Epc Epc { get; set; } = new Epc();
    }

    [Serializable]
    public class Epc
    {
        public bool? Permalock { get; set; }
        public bool? EndOfTransmission { get; set; }
        /// <summary>
        /// This uses the same Padding type as the data classes under a different property name, so
        /// its XML element is PaddingWithZeroes.
        /// </summary>
        public Padding? PaddingWithZeroes { get; set; }
        public Pc Pc { get; set; } = new Pc();
    }
}
