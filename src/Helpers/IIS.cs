/*
 * Enables a fixed list of Windows optional features in one DISM call: the IIS web server with
 * ASP.NET 4.5 and management tools, and the Windows Activation Service. SetUp builds the feature
 * arguments. Run types the command into a hidden cmd process, logs its output lines through
 * Serilog, and blocks until cmd exits.
 */
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace PlantSuite_Installer.Helpers
{
  public static class IIS
  {
    public static void SetUp()
    {
      var features = new[] {
        "IIS-WebServerRole",
        "IIS-WebServer",
        "IIS-CommonHttpFeatures",
        "IIS-StaticContent",
        "IIS-DefaultDocument",
        "IIS-DirectoryBrowsing",
        "IIS-HttpErrors",
        "IIS-ApplicationDevelopment",
        "IIS-ASPNET45",
        "IIS-NetFxExtensibility45",
        "IIS-ISAPIExtensions",
        "IIS-ISAPIFilter",
        "IIS-HealthAndDiagnostics",
        "IIS-HttpLogging",
        "IIS-LoggingLibraries",
        "IIS-RequestMonitor",
        "IIS-Security",
        "IIS-RequestFiltering",
        "IIS-HttpCompressionStatic",
        "IIS-WebServerManagementTools",
        "IIS-ManagementConsole",
        "IIS-IIS6ManagementCompatibility",
        "IIS-Metabase",
        "IIS-ManagementScriptingTools",
        "IIS-WebSockets",
        "NetFx4Extended-ASPNET45",
        "WAS-WindowsActivationService",
        "WAS-ProcessModel",
        "WAS-NetFxEnvironment",
        "WAS-ConfigurationAPI"
      };
      // Each name becomes a "/FeatureName:" switch and the switches are joined with spaces, for
      // example "/FeatureName:IIS-WebServerRole /FeatureName:IIS-WebServer …", so DISM handles all
      // features in one call; /NoRestart stops DISM from restarting the machine.
      Run("cmd", $"dism /NoRestart /Online /Enable-Feature {string.Join(" ", features.Select(name => $"/FeatureName:{name}"))}");
    }

    /// <summary>
    /// The command text goes to cmd's standard input rather than its arguments, so cmd runs it as
    /// if it were typed.
    /// </summary>
    private static void Run(string fileName, string arguments)
    {
      using (var process = new Process())
      {
        process.StartInfo.FileName = fileName;
        process.StartInfo.CreateNoWindow = true;
        process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
        process.StartInfo.RedirectStandardInput = true;
        process.StartInfo.RedirectStandardOutput = true;
        process.StartInfo.RedirectStandardError = true;
        // Redirecting the streams requires UseShellExecute to be false.
        process.StartInfo.UseShellExecute = false;
        process.OutputDataReceived += (s, e) => Serilog.Log.Information(e.Data);
        process.ErrorDataReceived += (s, e) => Serilog.Log.Error(e.Data);
        process.Start();
        // Reading starts before any input is written, so a full output pipe cannot stall the child
        // process.
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();

        process.StandardInput.WriteLine(arguments);
        // Without "exit", cmd would keep waiting for more input and WaitForExit would never
        // return.
        process.StandardInput.WriteLine("exit");
        process.StandardInput.Flush();

        process.WaitForExit();
        while (!process.HasExited && process.Responding)
        {
          Thread.Sleep(1000);
        }
      }
    }
  }
}
