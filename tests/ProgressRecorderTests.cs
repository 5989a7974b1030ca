/*
 * These tests check that ProgressRecorder turns a TransferStatus into a percentage and a status
 * line, both with totals set and without them.
 */
using Microsoft.Azure.Storage.DataMovement;
using PlantSuite_Installer.Helpers;
using System.Globalization;
using Xunit;

namespace PlantSuite_Installer.Tests
{
  public class ProgressRecorderTests
  {
    [Fact]
    public void ReportRaisesProgressChangedWithPercentageAndStatusLine()
    {
      // Invariant culture makes the decimal separator a dot, so the expected strings match.
      CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
      var recorder = new ProgressRecorder();
      ProgressRecorder changed = null;
      recorder.ProgressChanged += progress => changed = progress;
      recorder.SetTotals(4 * 1024 * 1024, 3);

      // 1 MB of a 4 MB total gives 25%, and 1 of 3 files transferred gives "1/3".
      recorder.Report(new TransferStatus(1024 * 1024, 1, 1, 0));

      Assert.Same(recorder, changed);
      Assert.Equal(25, recorder.Percentage);
      Assert.Equal("Baixando pacotes: 1/3; Pulou: 1; Falhou: 0 | Transferência: 1.00/4.00 MB (25.00%)", recorder.ToString());
    }

    [Fact]
    public void ReportWithoutTotalsLeavesPercentageAtZeroAndFileCountWithoutTotal()
    {
      CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
      var recorder = new ProgressRecorder();

      // With no totals set, the percentage stays 0 and the file count is shown without a "/total"
      // part.
      recorder.Report(new TransferStatus(1024 * 1024, 2, 0, 1));

      Assert.Equal(0, recorder.Percentage);
      Assert.Equal("Baixando pacotes: 2; Pulou: 0; Falhou: 1 | Transferência: 1.00/0.00 MB (0.00%)", recorder.ToString());
    }
  }
}
