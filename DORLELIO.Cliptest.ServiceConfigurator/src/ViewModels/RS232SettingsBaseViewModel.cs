/*
 * View model exposing editable RS232 settings (port name, baud rate, parity, stop bits, data bits)
 * for WPF binding. Each of these five setters raises a change notification and flags unsaved
 * settings only when the value actually differs. The COM port list is loaded through the
 * dispatcher, with enumeration on a worker task. Choosing a port copies its name into PortName.
 * SaveChanges snapshots the current values, and the IDataErrorInfo indexer validates only
 * PortName.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Service.GUI.Properties;

namespace DORLELIO.Cliptest.Service.GUI.ViewModels
{
  public class RS232SettingsBaseViewModel : ViewModelBase, IDataErrorInfo
  {
    private string portName;
    private BaudRates baudRate;
    private Parity parity;
    private StopBits stopBits;
    private DataBits dataBits;
    private IEnumerable<ComPortInfo> comPorts;
    private ComPortInfo selectedComPort;
    private bool busyLoadingComPorts;
    private ICommand reloadComPortsCommand;


    public string PortName
    {
      get { return portName; }
      set
      {
        if (value != portName)
        {
          portName = value;
          RaisePropertyChanged("PortName");

          // Set only on a real change, so rebinding the same value does not mark the settings as
          // modified.
          SettingsViewModel.SettingsChanged = true;
        }
      }
    }


    public BaudRates BaudRate
    {
      get { return baudRate; }
      set
      {
        if (value != baudRate)
        {
          baudRate = value;
          RaisePropertyChanged("BaudRate");

          SettingsViewModel.SettingsChanged = true;
        }
      }
    } // BaudRate


    public Parity Parity
    {
      get { return parity; }
      set
      {
        if (value != parity)
        {
          parity = value;
          RaisePropertyChanged("Parity");

          SettingsViewModel.SettingsChanged = true;
        }
      }
    } // Parity


    public StopBits StopBits
    {
      get { return stopBits; }
      set
      {
        if (value != stopBits)
        {
          stopBits = value;
          RaisePropertyChanged("StopBits");

          SettingsViewModel.SettingsChanged = true;
        }
      }
    } // StopBits


    public DataBits DataBits
    {
      get { return dataBits; }
      set
      {
        if (value != dataBits)
        {
          dataBits = value;
          RaisePropertyChanged("DataBits");

          SettingsViewModel.SettingsChanged = true;
        }
      }
    } // DataBits


    public IEnumerable<ComPortInfo> AvailableComPorts
    {
      get { return comPorts; }
      set
      {
        // Reference comparison: a new sequence instance always notifies, even if its contents
        // match the old list.
        if (value == comPorts)
          return;

        comPorts = value;
        RaisePropertyChanged("AvailableComPorts");
      }
    }

    public ComPortInfo SelectedComPort
    {
      get { return selectedComPort; }
      set
      {
        if (value == selectedComPort)
          return;

        selectedComPort = value;
        // Assigning null stores it but raises no notification and leaves PortName as it was, so a
        // name with no matching port is kept.
        if (value != null)
        {
          // Goes through the PortName setter, so picking a different port also marks the settings
          // as changed.
          PortName = selectedComPort.Name;
          RaisePropertyChanged("SelectedComPort");
        }
      }
    }

    public bool BusyLoadingComPorts
    {
      get { return busyLoadingComPorts; }
      set
      {
        if (value == busyLoadingComPorts)
          return;

        busyLoadingComPorts = value;
        RaisePropertyChanged("BusyLoadingComPorts");
      }
    }

    public ICommand ReloadComPortsCommand
    {
      get { return reloadComPortsCommand; }
      private set
      {
        reloadComPortsCommand = value;
      }
    }


    /// <summary>
    /// Passes the current PortName so the same port is reselected from the freshly enumerated list.
    /// </summary>
    private void ReloadComPorts(object args)
    {
      LoadComPortsAsync(PortName, true);
    }


    /// <summary>
    /// Returns immediately; all work, including the property updates, is queued on the WPF
    /// dispatcher.
    /// </summary>
    private void LoadComPortsAsync(string portName, bool forceReload=false)
    {
      // Invoke in Dispatcher
      Application.Current.Dispatcher.InvokeAsync(async () =>
      {
        try
        {
          BusyLoadingComPorts = true;
          // Enumeration runs on a pool thread so the UI stays responsive; the await resumes on the
          // dispatcher before the list is assigned.
          var exceptComPorts = await Task.Factory.StartNew(() => ComPortInfo.GetComPortsInfo(forceReload));

          AvailableComPorts = exceptComPorts;
          // For example, with PortName "COM3" and ports COM1 and COM3 listed, COM3 is selected; if
          // no name matches, null is assigned.
          SelectedComPort = AvailableComPorts.FirstOrDefault(cp => cp.Name == portName);
        }
        catch (Exception ex)
        {
          // Failures are logged and swallowed, so the previous port list stays in place.
          Logger.Log(LogLevels.Error, ex);
        }
        finally
        {
          // Runs on success and on failure, so the busy indicator is always cleared.
          BusyLoadingComPorts = false;
        }
      });
    }


    private bool AllowReloadComPorts(object args)
    {
      return true;
    }


    #region IDataErrorInfo
    /// <summary>
    /// WPF queries this per bound property name; an empty string means the value is valid.
    /// </summary>
    public string this[string callerName]
    {
      get { return GetValidationError(callerName); }
    }


    public string Error
    {
      get { return "Error"; }
    }
    #endregion


    /// <summary>
    /// Builds a new settings object from the current values; SettingsChanged is not reset here.
    /// </summary>
    public RS232SettingsBase SaveChanges()
    {
      return new RS232SettingsBase
      {
        PortName = PortName,
        BaudRate = BaudRate,
        Parity = Parity,
        StopBits = StopBits,
        DataBits = DataBits
      };
    }


    public override string ToString()
    {
      // Baud rate and data bits are cast to int so their numeric values are printed; stop bits and
      // parity print as enum text.
      return string.Format("RS232SettingsBase: PortName: [{0}], BaudRate: [{1}], DataBits: [{2}], StopBits: [{3}], Parity: [{4}]",
                             PortName,
                             (int)BaudRate,
                             (int)DataBits,
                             StopBits,
                             Parity);
    }


    private string GetValidationError(string callerName)
    {
      String error = String.Empty;

      switch (callerName)
      {
        case "PortName":
          // Whitespace-only names are rejected too: "  " trims to "" and yields the resource
          // message.
          if (PortName == null || string.IsNullOrEmpty(PortName.Trim()))
            error = Resources.SettingsRS232PortNameError;
          break;

        default:
          error = String.Empty;
          break;
      }

      return error;
    }
  }
}
