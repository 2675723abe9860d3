// Stand-in for TEC-IT TFORMer's Job (TECIT.TFORMer.dll, commercial, not served). A template (.tff) here is a text
// file whose {Name} fields take the values of the job's records (<Record><V Name="..">value</V></Record>); each
// record is one page. Output: text, HTML, ZPL (the template if it is ZPL, else one ^FD line per text line), PDF
// (PdfPig), or a printer by name (System.Drawing.Printing). Other output types throw NotSupportedException.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace TECIT.TFORMer
{
    public class Job : IDisposable
    {
        public PrinterType PrinterType { get; set; }
        public string PrinterName { get; set; }
        public string RepositoryName { get; set; }
        public string OutputName { get; set; }
        public int FromPage { get; set; }
        public int ToPage { get; set; }
        public int NumberOfCopies { get; set; } = 1;
        public JobDataXml JobData { get; set; }

        public void Print()
        {
            if (PrinterType == PrinterType.Default || PrinterType == PrinterType.Win32)
            {
                PrintToPrinter();
                return;
            }
            using (MemoryStream output = new MemoryStream()) // no file is left when the job fails
            {
                PrintToStream(output);
                File.WriteAllBytes(OutputName, output.ToArray());
            }
        }

        public void PrintToStream(Stream stream)
        {
            List<string> pages = RenderPages();
            byte[] output;
            switch (PrinterType)
            {
                case PrinterType.TextFile:
                case PrinterType.TextPrinter:
                    output = Encoding.UTF8.GetBytes(string.Join("\f", pages));
                    break;
                case PrinterType.HtmlFile:
                    output = Encoding.UTF8.GetBytes("<html><body>" + string.Concat(pages.Select(p => "<pre>" + System.Net.WebUtility.HtmlEncode(p) + "</pre>")) + "</body></html>");
                    break;
                case PrinterType.ZPLPrinter:
                case PrinterType.ZPLFile:
                    output = Encoding.UTF8.GetBytes(string.Concat(pages.Select(ToZpl)));
                    break;
                case PrinterType.PdfFile:
                    output = ToPdf(pages);
                    break;
                default:
                    throw new NotSupportedException($"Output type {PrinterType} is not rendered by this TFORMer stand-in.");
            }
            stream.Write(output, 0, output.Length);
        }

        private List<string> RenderPages()
        {
            if (!File.Exists(RepositoryName))
                throw new FileNotFoundException("Repository not found.", RepositoryName);
            string template = File.ReadAllText(RepositoryName);
            var values = new Dictionary<string, string>();
            var pages = new List<string>();
            foreach (XElement record in JobData?.Records ?? new List<XElement> { new XElement("Record") })
            {
                if (!(JobData?.ReuseValues ?? false))
                    values.Clear();
                foreach (XElement v in record.Elements("V"))
                    values[(string)v.Attribute("Name") ?? ""] = v.Value;
                pages.Add(Regex.Replace(template, @"\{(\w+)\}", m => values.TryGetValue(m.Groups[1].Value, out string s) ? s : ""));
            }
            int from = FromPage > 0 ? FromPage : 1, to = ToPage > 0 ? ToPage : pages.Count;
            return Enumerable.Repeat(pages.Skip(from - 1).Take(to - from + 1), Math.Max(1, NumberOfCopies)).SelectMany(p => p).ToList();
        }

        private static string ToZpl(string page)
        {
            if (page.Contains("^XA"))
                return page;
            var zpl = new StringBuilder("^XA\n");
            string[] lines = page.Replace("\r", "").Split('\n');
            for (int i = 0; i < lines.Length; i++)
                zpl.Append($"^FO20,{20 + i * 40}^A0N,30,30^FD{lines[i]}^FS\n");
            return zpl.Append("^XZ\n").ToString();
        }

        private static byte[] ToPdf(List<string> pages)
        {
            var builder = new PdfDocumentBuilder();
            PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
            foreach (string page in pages)
            {
                PdfPageBuilder pdfPage = builder.AddPage(PageSize.A4);
                double y = 800;
                foreach (string line in page.Replace("\r", "").Split('\n'))
                {
                    pdfPage.AddText(line, 11, new PdfPoint(40, y), font);
                    y -= 14;
                }
            }
            return builder.Build();
        }

        private void PrintToPrinter()
        {
            Queue<string> lines = new Queue<string>(string.Join("\n", RenderPages()).Split('\n'));
            using (var document = new PrintDocument())
            using (var font = new Font(FontFamily.GenericMonospace, 10))
            {
                if (!string.IsNullOrEmpty(PrinterName))
                    document.PrinterSettings.PrinterName = PrinterName;
                document.PrintPage += (s, e) =>
                {
                    float y = e.MarginBounds.Top;
                    while (lines.Count > 0 && y < e.MarginBounds.Bottom)
                    {
                        e.Graphics.DrawString(lines.Dequeue(), font, Brushes.Black, e.MarginBounds.Left, y);
                        y += font.GetHeight(e.Graphics);
                    }
                    e.HasMorePages = lines.Count > 0;
                };
                document.Print();
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Job data from XML: "base64:" followed by the UTF-8 XML, the XML itself, or a file name.</summary>
    public class JobDataXml
    {
        public JobDataXml(string xml)
        {
            string text = xml.StartsWith("base64:") ? Encoding.UTF8.GetString(Convert.FromBase64String(xml.Substring(7)))
                : xml.TrimStart().StartsWith("<") ? xml : File.ReadAllText(xml);
            Records = XElement.Parse(text).DescendantsAndSelf("Record").ToList();
        }

        public bool ReuseValues { get; set; }

        internal List<XElement> Records { get; }
    }

    /// <summary>Output types, numbered as TFORMer's ePrinterType; the short names are the ones 061 uses.</summary>
    public enum PrinterType
    {
        Default = 0, Win32, Repository, Cups, PostscriptFile, HtmlFile, PdfFile, PostscriptPrinter, TextPrinter, TextFile,
        ImageBmp, ImageGif, ImageJpg, ImagePcx, ImagePng, ImageTga, ImageTifSingle, ImageTifMultiPage, ZPLPrinter, ZPLFile,
        Invalid, RTF, ACL_BUF,
        HTML_REL = HtmlFile, PDF = PdfFile, ASCII = TextFile, JPEG = ImageJpg, PNG = ImagePng, ZPL = ZPLFile,
    }

    public enum LicenseKind
    {
    }

    public static class TFORMer
    {
        /// <summary>The stand-in takes the licence call as given and checks nothing.</summary>
        public static void License(string licensee, LicenseKind kind, int numberOfLicenses, string key)
        {
        }
    }
}
