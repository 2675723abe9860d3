/*
 * Checks that Logger.Log formats a message, writes it to the log files in the Logs folder under
 * the test's base directory, and raises LogMessageAdded for each entry in call order.
 */
using System.IO;
using DORLELIO.Library.Logging;

namespace Cliptest.Tests;

/// <summary>
/// Its member name appears in the written line as the destination, in brackets.
/// </summary>
public enum TestDestination { Backend }

public class LoggingTests
{
    [Fact]
    public void MessageIsLoggedToFileAndRaised()
    {
        string folder = Path.Combine(AppContext.BaseDirectory, "Logs");
        var raised = new List<LogMessageEventArgs>();
        Logger.Instance.LogMessageAdded += (s, e) => raised.Add(e);
        try
        {
            // A new Guid keeps the text unique, so a match cannot come from older log content.
            string text = $"board {Guid.NewGuid()}";
            LoggingData data = Logger.Log(LogLevels.Warn, "checked {0}", text, TestDestination.Backend);
            Logger.Log(LogLevels.Error, "failed", new InvalidOperationException("relay stuck"));
            // Flush writes buffered entries before the files are read. Shutdown in the finally
            // block releases the files so the folder can be deleted.
            NLog.LogManager.Flush();

            Assert.Equal($"checked {text}", data.Message);
            string log = string.Concat(Directory.GetFiles(folder, "*.log").Select(File.ReadAllText));
            Assert.Contains($"WARN [Backend] checked {text}", log);
            Assert.Contains("relay stuck", log);
            Assert.Equal(LogLevels.Warn, raised[0].LogMessage.LogLevel);
            Assert.Equal($"checked {text}", raised[0].LogMessage.Message);
            Assert.Equal(LogLevels.Error, raised[1].LogMessage.LogLevel);
            Assert.Contains("relay stuck", raised[1].LogMessage.Exception);
        }
        finally
        {
            NLog.LogManager.Shutdown();
            Directory.Delete(folder, true);
        }
    }
}
