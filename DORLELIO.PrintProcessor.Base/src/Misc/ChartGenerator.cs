/*
 * Builds PNG chart images from "Chart" elements in an XML document and returns, for each chart,
 * its name, bookmark and saved image file name. For every chart node, Generate reads size, an
 * optional chart area, an optional legend and each series with its data points into a Windows
 * Forms Chart. It then saves the chart into the given folder, using GetPathInFolder to keep the
 * file inside that folder. After each save it removes files in the folder not accessed for a day.
 * Malformed enum, date or number attributes in the area, legend or series definitions throw and
 * end the whole call.
 */
using DORLELIO.PrintProcessor.Base.DataTypes.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;
using System.Xml.Linq;

namespace DORLELIO.PrintProcessor.Base.Misc
{
    public static class ChartGenerator
    {
        /// <summary>
        /// Returns one entry per Chart element, in document order. If an exception is thrown
        /// partway through, images already written for earlier charts stay on disk and no list is
        /// returned.
        /// </summary>
        public static List<ChartNames> Generate(XElement xml, string folder)
        {
            List<ChartNames> images = new List<ChartNames>();

            //deserialize chart from xml
            List<XElement> chartsNodes = xml.Descendants("Chart").ToList();

            // Descendants matches Chart elements at any depth, so nested Chart elements are also
            // rendered as separate images.
            foreach (XElement chartNode in chartsNodes)
            {
                Chart chart = new Chart();

                // Set default value first
                int height = chart.Height;
                // These defaults are what a freshly constructed Chart reports, used when the
                // attribute is absent.
                int width = chart.Width;

                // When the attribute is present but not a number, TryParse still overwrites the
                // out value with 0. So Height="abc" gives height 0, not the default.
                int.TryParse(chartNode.Attribute("Height")?.Value ?? height.ToString(), out height); // if height=null, then take default one

                int.TryParse(chartNode.Attribute("Width")?.Value ?? width.ToString(), out width); // if width=null, then take default one

                chart.Height = height;
                chart.Width = width;

                ChartArea chartArea = new ChartArea();
                XElement chartAreaElem = chartNode.Element("ChartArea");
                if (chartAreaElem != null) // do we have a special definition for chart areas
                {
                    string chartAreaName = chartAreaElem.Attribute("Name")?.Value ?? "";
                    string chartAreaAxisXIntervalType = chartAreaElem.Attribute("AxisX.IntervalType")?.Value;
                    string chartAreaLabelStyleFormat = chartAreaElem.Attribute("AxisX.LabelStyle.Format")?.Value;
                    string chartAreaAxisXMinimum = chartAreaElem.Attribute("AxisX.Minimum")?.Value;
                    string chartAreaAxisXMaximum = chartAreaElem.Attribute("AxisX.Maximum")?.Value;
                    string chartAreaAxisXInterval = chartAreaElem.Attribute("AxisX.Interval")?.Value;
                    string chartAreaAxisIntervalOffset = chartAreaElem.Attribute("AxisX.IntervalOffset")?.Value;
                    string chartAreaAxisXTitle = chartAreaElem.Attribute("AxisX.Title")?.Value;
                    string chartAreaAxisYTitle = chartAreaElem.Attribute("AxisY.Title")?.Value;

                    chartArea.Name = chartAreaName;

                    if (chartAreaAxisXIntervalType != null)
                    {
                        // Parsing ignores case, so "days" matches Days; an unknown name throws
                        // ArgumentException.
                        chartArea.AxisX.IntervalType = (DateTimeIntervalType)Enum.Parse(typeof(DateTimeIntervalType), chartAreaAxisXIntervalType, true);
                    }

                    if (chartAreaLabelStyleFormat != null)
                    {
                        chartArea.AxisX.LabelStyle.Format = chartAreaLabelStyleFormat;
                    }

                    if (chartAreaAxisXMinimum != null)
                    {
                        // Axis limits are stored as OLE Automation dates, so a date value maps to
                        // days since 1899-12-30. For example, 1899-12-31 becomes 1.0. The text is
                        // parsed with the current culture.
                        chartArea.AxisX.Minimum = DateTime.Parse(chartAreaAxisXMinimum).ToOADate();
                    }

                    if (chartAreaAxisXMaximum != null)
                    {
                        chartArea.AxisX.Maximum = DateTime.Parse(chartAreaAxisXMaximum).ToOADate();
                    }

                    if (chartAreaAxisXInterval != null)
                    {
                        chartArea.AxisX.Interval = double.Parse(chartAreaAxisXInterval);
                    }

                    if (chartAreaAxisIntervalOffset != null)
                    {
                        chartArea.AxisX.IntervalOffset = double.Parse(chartAreaAxisIntervalOffset);
                    }

                    if (chartAreaAxisXTitle != null)
                    {
                        chartArea.AxisX.Title = chartAreaAxisXTitle;
                    }

                    if (chartAreaAxisYTitle != null)
                    {
                        chartArea.AxisY.Title = chartAreaAxisYTitle;
                    }
                }

                chart.Name = chartNode.Attribute("Name")?.Value ?? "";    // Set name to empty string, if null
                string bookmark = chartNode.Attribute("Bookmark")?.Value ?? "";   // Set name to empty string, if null

                // The area is added even when there is no ChartArea element, so every chart gets
                // exactly one area, with default settings in that case.
                chart.ChartAreas.Add(chartArea);
                XElement legendElem = chartNode.Element("Legend");
                if (legendElem != null)
                {
                    string legendDocking = legendElem.Attribute("Docking")?.Value;
                    Legend legend = new Legend { Name = legendElem.Attribute("Name")?.Value ?? "" }; // Set name to empty string, if null
                    if (legendDocking != null)
                    {
                        legend.Docking = (Docking)Enum.Parse(typeof(Docking), legendDocking, true);
                    }
                    chart.Legends.Add(legend);
                }


                List<XElement> seriesNodes = chartNode.Descendants("Series").ToList();

                foreach (XElement seriesNode in seriesNodes)
                {
                    // Name and SeriesChartType are required: if either attribute is missing,
                    // .Value on null throws NullReferenceException.
                    string seriesName = seriesNode.Attribute("Name").Value;
                    string seriesXValueType = seriesNode.Attribute("XValueType")?.Value;

                    Series series = new Series
                    {
                        Name = seriesName,
                    };

                    chart.Series.Add(series);

                    // The series is looked up by the name it was added under, so the type and
                    // value type are set on the same object just added.
                    chart.Series[seriesName].ChartType = (SeriesChartType)Enum.Parse(typeof(SeriesChartType), seriesNode.Attribute("SeriesChartType").Value, true);
                    if (seriesXValueType != null)
                    {
                        chart.Series[seriesName].XValueType = (ChartValueType)Enum.Parse(typeof(ChartValueType), seriesXValueType, true);
                    }

                    // deserialize xml data into chart
                    List<XElement> dataPointNodes = seriesNode.Descendants("DataPoint").ToList();

                    foreach (XElement dataPointNode in dataPointNodes)
                    {
                        string x = dataPointNode.Attribute("X").Value;
                        string y = dataPointNode.Attribute("Y").Value;

                        // For DateTime series, an unparseable X becomes DateTime.MinValue and an
                        // unparseable Y becomes 0, and the point is still added.
                        if (chart.Series[seriesName].XValueType == ChartValueType.DateTime) // Parse differently, if we are a date time series
                        {
                            _ = DateTime.TryParse(x, out DateTime dateTimeX);
                            _ = double.TryParse(y, out double dateY);
                            chart.Series[seriesName].Points.AddXY(dateTimeX, dateY);
                        }
                        else    // Ok, we are just a normal series
                        {
                            // For any other value type, both coordinates are read as doubles, and
                            // text that fails to parse becomes 0.
                            _ = double.TryParse(x, out double doubleX);
                            _ = double.TryParse(y, out double doubleY);
                            chart.Series[seriesName].Points.Add(new DataPoint(doubleX, doubleY));
                        }
                    }
                }

                // save chart as png to get an image
                string imageFileName = DateTime.Now.ToString("yyyyMMddHHmmssfff") + chart.Name + ".png";
                // The file name is the current time down to milliseconds plus the chart name.
                // GetPathInFolder throws if that name, for example one containing "..", resolves
                // outside the folder.
                chart.SaveImage(GetPathInFolder(folder, imageFileName), ChartImageFormat.Png);

                // Delete files older than 1 day
                string[] files = Directory.GetFiles(folder);

                // This sweep runs once per chart, not once per call. It deletes any file in the
                // folder last accessed over a day ago, whether or not Generate created it. The
                // image just written is kept because it was accessed moments ago.
                foreach (var file in files)
                {
                    FileInfo fi = new FileInfo(file);
                    if (fi.LastAccessTime < DateTime.Now.AddDays(-1))
                        fi.Delete();
                }

                // ImageName is the bare file name, not the full path, so a consumer needs the same
                // folder to locate the image.
                images.Add(new ChartNames { ChartName = chart.Name, Bookmark = bookmark, ImageName = imageFileName });
            }

            return images;
        }

        /// <summary>
        /// Resolves fileName against folder, falling back to the current directory when folder is
        /// null or empty. It throws ArgumentException when the resolved path escapes that folder.
        /// </summary>
        private static string GetPathInFolder(string folder, string fileName)
        {
            string baseFolder = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            // The trailing separator stops a sibling with a longer name from passing the check.
            // With base C:\out, the prefix C:\out\ rejects C:\outside\x.png.
            string prefix = baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseFolder : baseFolder + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(baseFolder, fileName));
            if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException($"Chart image name [{fileName}] resolves outside of folder [{baseFolder}].");
            return fullPath;
        }
    }
}
