/*
 * A printer that Init prepares. Print takes a print processor name, eventing settings and the
 * current and previous Test, and returns a ResultMessage. The Get methods give the printers,
 * labels and PrintProcessorSettings for an instance name.
 */
using System.Collections.Generic;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs;


namespace DORLELIO.Cliptest.Base.Interfaces;

public interface IPrinter
{
    string Name { get; }

    string Description { get; }

    void Init();

    ResultMessage Print(string printProcessor, PrinterEventing printerEventing, Test test, Test previousTest);

    IEnumerable<string> GetPrinters(string instance);

    IEnumerable<string> GetLabels(string instance);

    PrintProcessorSettings GetConfiguration(string instance);
}
