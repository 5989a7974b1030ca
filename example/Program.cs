/*
 * Top-level installer program that logs to the console and runs IIS setup. It then uploads the
 * directory in args[0] to the local storage emulator's "packages" container and downloads it back
 * into args[1], printing progress as it goes.
 */
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Azure.Storage.DataMovement;
using PlantSuite_Installer.Helpers;
using Serilog;
using System;
using System.IO;
using System.Linq;

// The installer's part: set up IIS, then download the packages (uploaded first to the emulator) with a ProgressRecorder.
Log.Logger = new LoggerConfiguration().WriteTo.Console().CreateLogger();
IIS.SetUp();

// The source files are listed before the upload so their byte and file totals are known; args[0]
// and args[1] must both be given.
var files = new DirectoryInfo(args[0]).GetFiles("*", SearchOption.AllDirectories);
var container = CloudStorageAccount.Parse("UseDevelopmentStorage=true").CreateCloudBlobClient().GetContainerReference("packages");
await container.CreateIfNotExistsAsync();
// An empty directory name refers to the container root.
var packages = container.GetDirectoryReference("");
await TransferManager.UploadDirectoryAsync(args[0], packages, new UploadDirectoryOptions { Recursive = true }, new DirectoryTransferContext());

var recorder = new ProgressRecorder();
// Totals are set before the download starts because the recorder computes its percentage from
// them.
recorder.SetTotals(files.Sum(file => file.Length), files.Length);
recorder.ProgressChanged += progress => Console.WriteLine(progress);
await TransferManager.DownloadDirectoryAsync(packages, args[1], new DownloadDirectoryOptions { Recursive = true }, new DirectoryTransferContext { ProgressHandler = recorder });
