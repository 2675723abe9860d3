/*
 * Exposes a MEF-exported factory that the host finds as an IFeatureProviderFactory and uses to
 * build ZallaVo feature providers. It also defines two event payloads, one for writing a single
 * channel state and one for several channel infos, each tagged with a serial number.
 */
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.DeviceCommunication.Ret;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Enums = DORLELIO.Library.DeviceCommunication.Ret.Enums;

namespace DORLELIO.Cliptest.Eventing.ZallaVo
{
    /// <summary>
    /// The Export attribute lets a MEF container find this class by the interface type rather than
    /// by the concrete type.
    /// </summary>
    [Export(typeof(IFeatureProviderFactory))]
    public class ZallaVoFactory : IFeatureProviderFactory
    {
        public Guid FeatureProviderId => ZallaVo.FeatureProviderGuid;

        public string Name => "DORLELIO.Ret";

        public string Description => "Communicates to DORLELIO.Ret";

        /// <summary>
        /// Each call returns a fresh ZallaVo built from the given id and name, and nothing is
        /// cached here.
        /// </summary>
        public FeatureProviderBase CreateInstance(Guid instanceId, string instanceName)
        {
            return new ZallaVo(instanceId, instanceName);
        }
    }


    public class WriteOutputEventArgs : EventArgs
    {
        public int Channel { get; set; }
        public Enums.ChannelState State { get; set; }
        public UInt32 Serialnumber { get; set; }

        public WriteOutputEventArgs(Int32 channel, Enums.ChannelState state, UInt32 serialnumber)
        {
            Channel = channel;
            State = state;
            Serialnumber = serialnumber;
        }
    }

    public class WriteOutputsEventArgs : EventArgs
    {
        public IEnumerable<ChannelInfo> ChannelInfos { get; set; }
        public UInt32 Serialnumber { get; set; }

        public WriteOutputsEventArgs(IEnumerable<ChannelInfo> channelInfos, UInt32 serialnumber)
        {
            ChannelInfos = channelInfos;
            Serialnumber = serialnumber;
        }
    }
}
