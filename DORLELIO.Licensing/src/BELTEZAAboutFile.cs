/*
 * Builds a plain-text summary of a dongle serial number and a list of licenses, then writes it to
 * a file. The constructor formats the serial and copies the license sequence into its own list,
 * and SaveToFile assembles the whole text in memory before writing it in one go.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DORLELIO.Licensing.Core;

namespace DORLELIO.Licensing;
public class BELTEZAAboutFile
{
  public BELTEZAAboutFile(int dongleSerialnumber, IEnumerable<BELTEZALicense> licenses)
  {
    // The custom format pads with zeros into three groups of three digits, so 12345 becomes "000
    // 012 345"; a value with more than nine digits keeps its extra digits in the leftmost group.
    DongleSerialnumber = string.Format("{0:000 000 000}", dongleSerialnumber);
    Licenses = new List<BELTEZALicense>(licenses);
  }

  public string DongleSerialnumber { get; private set; }

  public List<BELTEZALicense> Licenses { get; private set; }

  public void SaveToFile(string path)
  {
    var builder = new StringBuilder();

    builder.AppendLine("About BELTEZA License File");
    builder.AppendLine(string.Empty);

    builder.AppendLine("--- Dongle serial number ---");
    builder.AppendLine(DongleSerialnumber);
    builder.AppendLine(string.Empty);

    builder.AppendLine(string.Format("--- Licenses ---"));
    // Each license becomes a block of labelled lines: the label is left-aligned in 15 characters
    // and the value right-aligned in 15, and longer values are not cut. UpgradeLicenseKeys returns
    // an empty list rather than null, so Any() is safe here.
    foreach (BELTEZALicense license in Licenses)
    {
      /// Product
      builder.AppendLine(string.Format("{0,-15}{1,15}", "Product:", license.ModuleName));

      /// LicenseKey
      builder.AppendLine(string.Format("{0,-15}{1,15}", "License Key:", license.LicenseKeyFormatted));


      /// Upgraded license.
      if (license.UpgradeLicenseKeys.Any())
      {
        string upgradeLicenseText = string.Join(", ", license.UpgradeLicenseKeys.ToArray());
        builder.AppendLine(string.Format("{0,-15}{1,15}", "Upgraded Keys:", upgradeLicenseText));
      }

      builder.AppendLine(string.Empty);
    }

    // File.CreateText writes UTF-8 and replaces any existing file at the path.
    using (StreamWriter file = File.CreateText(path))
    {
      file.Write(builder.ToString());
      file.Flush();
    }
  }
}
