/*
 * Event arguments that hand a KeepAliveMessage to event handlers.
 */
using System;
using DORLELIO.Cliptest.Base.DataTypes;

namespace DORLELIO.Cliptest.Base.Events;

public class KeepAliveEventArgs : EventArgs
{
    /// <summary>
    /// May be null unless the code raising the event sets it.
    /// </summary>
    public KeepAliveMessage Message { get; set; }
}
