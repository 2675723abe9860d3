/*
 * Self-hosts an OWIN web app configured by Startup, exposed to MEF as an IClientConnection. Start
 * keeps the returned host, and Stop disposes and clears it; failures come back as false plus error
 * text instead of exceptions.
 */
using System.ComponentModel.Composition;
using System;
using Microsoft.Owin.Hosting;
using DORLELIO.Cliptest.Base.Interfaces;

namespace DORLELIO.Cliptest.Service.WebAPI
{
    /// <summary>
    /// MEF composition can discover this class through its IClientConnection export.
    /// </summary>
    [Export(typeof(IClientConnection))]
    public class SignalRHandler : IClientConnection
    {        
        public string Name => "SignalR";

        private IDisposable WepApp { get; set;}

        public bool Start(out string error)
        {
            return Start(50183,out error);
        }

        public bool Start(int port, out string error)
        {
            error = string.Empty;
            try
            {
                // The "+" wildcard binds the listener to every host name on the given port.
                WepApp = WebApp.Start<Startup>($"http://+:{port}");
                return true;
            }
            catch (Exception ex)
            {
                // The returned text is the exception's full ToString output, including its stack
                // trace.
                error = $"{ex}";
                return false;
            }
        }

        public bool Stop(out string error)
        {
            error = string.Empty;
            try
            {
                if(WepApp !=null)
                {
                    WepApp.Dispose();
                    // Clearing the reference makes a later Stop skip disposal and still return
                    // true.
                    WepApp = null;
                }
                return true;
            }
            catch (Exception ex)
            {
                error = $"{ex}";
                return false;
            }
        }     
    }
}
