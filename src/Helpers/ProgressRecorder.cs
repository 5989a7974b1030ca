/*
 * Turns DataMovement transfer status reports into download progress and raises ProgressChanged
 * after each report, so listeners can show it. Callers should call SetTotals before the transfer
 * starts. If TotalBytes stays 0, Percentage keeps its previous value and the "/total" file count
 * is left out of the text.
 */
using Microsoft.Azure.Storage.DataMovement;
using System;

namespace PlantSuite_Installer.Helpers
{
  public class ProgressRecorder : IProgress<TransferStatus>
  {
    public long TotalBytes { get; private set; }

    public long TotalFiles { get; private set; }

    public long LatestBytesTransferred { get; private set; }

    public long LatestNumberOfFilesTransferred { get; private set; }

    public long LatestNumberOfFilesSkipped { get; private set; }

    public long LatestNumberOfFilesFailed { get; private set; }

    public double Percentage { get; private set; } = 0;

    public delegate void ProgressChangedHandler(ProgressRecorder progress);
    public event ProgressChangedHandler ProgressChanged;

    /// <summary>
    /// Sets the totals against which later Report calls measure progress.
    /// </summary>
    public void SetTotals(long totalBytes, long totalFiles)
    {
      this.TotalBytes = totalBytes;
      this.TotalFiles = totalFiles;
    }

    public void Report(TransferStatus progress)
    {
      this.LatestBytesTransferred = progress.BytesTransferred;
      this.LatestNumberOfFilesTransferred = progress.NumberOfFilesTransferred;
      this.LatestNumberOfFilesSkipped = progress.NumberOfFilesSkipped;
      this.LatestNumberOfFilesFailed = progress.NumberOfFilesFailed;
      // This guard prevents division by zero. For example, 52428800 of 104857600 bytes gives 50.
      if (this.TotalBytes > 0)
      {
        this.Percentage = (double)this.LatestBytesTransferred / this.TotalBytes * 100;
      }
      // Handlers get this same instance and run on whatever thread calls Report.
      this.ProgressChanged?.Invoke(this);
    }

    public override string ToString()
    {
      // Byte counts are shown in MB with two decimals, for example 1572864 bytes → 1.50.
      return $"Baixando pacotes: {this.LatestNumberOfFilesTransferred}{(this.TotalFiles > 0 ? $"/{this.TotalFiles}" : "")}; Pulou: {this.LatestNumberOfFilesSkipped}; Falhou: {this.LatestNumberOfFilesFailed}" +
        $" | Transferência: {this.LatestBytesTransferred / 1024.0 / 1024.0:0.00}/{this.TotalBytes / 1024.0 / 1024.0:0.00} MB ({this.Percentage:0.00}%)";
    }
  }
}
