/*
 * Holds fixed identifiers for feature providers. Each property parses its constant string into a
 * new Guid on every read, and because Guid compares by value, repeated reads are equal.
 */
using System;

namespace DORLELIO.Cliptest.Eventing;

public class FeatureProviderIdentifiers {    
    /// <summary>
    /// The values differ only in the second group, for example 1000 here and 1100 for MqttServer,
    /// so all fifteen are distinct.
    /// </summary>
    public static Guid Cliptest => new("00000000-1000-0000-0000-000000000000");


    public static Guid AudioPlayer => new("00000000-2000-0000-0000-000000000000");
    public static Guid PMSret => new("00000000-3000-0000-0000-000000000000");
    public static Guid Timing => new("00000000-4000-0000-0000-000000000000");
    public static Guid Logging => new("00000000-5000-0000-0000-000000000000");
    public static Guid DrariLioCpk => new("00000000-6000-0000-0000-000000000000");
    public static Guid Brainbox => new("00000000-7000-0000-0000-000000000000");
    public static Guid OpcUaClient => new("00000000-8000-0000-0000-000000000000");
    public static Guid OpcUaServer => new("00000000-9000-0000-0000-000000000000");
    public static Guid MqttServer => new("00000000-1100-0000-0000-000000000000");
    public static Guid MqttClient => new("00000000-1200-0000-0000-000000000000");
    public static Guid DevantechSerial => new("00000000-1300-0000-0000-000000000000");
    public static Guid AzureCosmos => new("00000000-1400-0000-0000-000000000000");
    public static Guid SerialPort => new("00000000-1500-0000-0000-000000000000");
    public static Guid ClipSimulation => new("00000000-FFFF-0000-0000-000000000000");
}
