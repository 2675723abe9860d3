using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Xml.Linq;

namespace DORLELIO.PrintProcessor.Base.DataTypes
{
    /// <summary>Plug-in that extends a print job's content; found by Misc.ExtensionLoader.</summary>
    [InheritedExport]
    public interface IPrintProcessorExtension
    {
        string Name { get; }

        string Description { get; }

        XElement GetContent(XElement content);

        void Init(List<string> parameters);
    }
}
