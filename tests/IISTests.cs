/*
 * These tests run IIS.SetUp with PATH pointed at a stub directory and capture every Serilog event
 * in an in-memory sink. The first test checks the Information lines produced when the stub tools
 * are found. The second test checks the Error line produced when dism cannot be found.
 */
using PlantSuite_Installer.Helpers;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Xunit;

namespace PlantSuite_Installer.Tests
{
  public class IISTests
  {
    /// <summary>
    /// The stubs folder is four levels above the test output directory.
    /// </summary>
    private static readonly string Stubs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs"));

    /// <summary>
    /// A thread-safe queue collects every event emitted to this sink, so the test can read them
    /// after setup finishes.
    /// </summary>
    private class KeepingSink : ILogEventSink
    {
      public ConcurrentQueue<LogEvent> Events { get; } = new ConcurrentQueue<LogEvent>();

      public void Emit(LogEvent logEvent)
      {
        this.Events.Enqueue(logEvent);
      }
    }

    private static LogEvent[] SetUpWithPath(string path)
    {
      var sink = new KeepingSink();
      // PATH is saved so it can be restored after the call.
      var previousPath = Environment.GetEnvironmentVariable("PATH");
      Log.Logger = new LoggerConfiguration().WriteTo.Sink(sink).CreateLogger();
      Environment.SetEnvironmentVariable("PATH", path);
      try
      {
        IIS.SetUp();
      }
      finally
      {
        // Restoring PATH in finally keeps later tests unaffected even when SetUp throws.
        Environment.SetEnvironmentVariable("PATH", previousPath);
        // Flushing here makes sure every event has reached the sink before the array is taken.
        Log.CloseAndFlush();
      }
      return sink.Events.ToArray();
    }

    [Fact]
    public void SetUpLogsEachEnabledFeatureAndSuccessAsInformation()
    {
      // The stubs are placed first on PATH so they are found before any real tools of the same
      // name.
      var lines = SetUpWithPath(Stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"))
        .Where(e => e.Level == LogEventLevel.Information).Select(e => e.RenderMessage()).ToArray();

      // Exactly 30 "Enabling feature" lines are expected.
      Assert.Equal(30, lines.Count(line => line.StartsWith("Enabling feature: ")));
      Assert.Contains("Enabling feature: IIS-WebServerRole", lines);
      Assert.Contains("Enabling feature: WAS-ConfigurationAPI", lines);
      Assert.Contains("The operation completed successfully.", lines);
    }

    [Fact]
    public void SetUpLogsCmdStandardErrorAsErrorWhenDismIsMissing()
    {
      // This directory holds only a link to the stub cmd, so dism cannot be resolved and cmd's
      // standard error should be logged as Error.
      var onlyCmd = Directory.CreateTempSubdirectory().FullName;
      File.CreateSymbolicLink(Path.Combine(onlyCmd, "cmd"), Path.Combine(Stubs, "cmd"));

      var events = SetUpWithPath(onlyCmd);

      Assert.Contains(events, e => e.Level == LogEventLevel.Error && e.RenderMessage().Contains("dism"));
      Directory.Delete(onlyCmd, true);
    }
  }
}
