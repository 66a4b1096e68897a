/*
 * Copies every source-folder file that matches the FileType pattern into the destination folder
 * when the destination has no file of that name or its MD5 digest differs. Switches are read
 * through Arguments and the three required ones are checked first. Both folder listings are taken
 * once, before any copying. An exception inside the try block stops the run, prints its message
 * and returns 1. Exit codes are 0 for success or help, 1 for missing FileType or a copy failure, 2
 * for missing SrcFolder and 3 for missing DestFolder.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace CopyChangedFiles
{
  class Program
  {
    static int Main(string[] args)
    {
      // Initialize local attributes.
      int intReturn = 0;

      // Get command arguments.
      Arguments arguments = new Arguments(args);

      // Show Help
      if (arguments["?"] == "true")
      {
        // A bare -? or /? is stored by Arguments as "true", so help is checked before validation
        // and exits with 0.
        ShowHelp();
        return intReturn;
      }

      // Arguments lowercases the name on lookup, so -filetype and -FileType both match; an absent
      // switch reads as null.
      if (arguments["FileType"] == null)
      {
        Console.WriteLine("Missing required parameter: FileType");
        ShowHelp();
        return 1;
      }

      if (arguments["SrcFolder"] == null)
      {
        Console.WriteLine("Missing required parameter: SrcFolder");
        ShowHelp();
        return 2;
      }

      if (arguments["DestFolder"] == null)
      {
        Console.WriteLine("Missing required parameter: DestFolder");
        ShowHelp();
        return 3;
      }
      
      DirectoryInfo srcDir = new DirectoryInfo(arguments["SrcFolder"]);
      DirectoryInfo destDir = new DirectoryInfo(arguments["DestFolder"]);
      
      try
      {
        if (!destDir.Exists)
          destDir.Create();

        // FileType is a search pattern such as *.dll; GetFiles with only a pattern lists the top
        // folder and not its subfolders.
        FileInfo[] srcFiles = srcDir.GetFiles(arguments["FileType"]);
        FileInfo[] destFiles = destDir.GetFiles(arguments["FileType"]);
        
        foreach (var fileInfo in srcFiles)
        {
          Console.WriteLine();
          Console.Write("Checking file ");
          Console.WriteLine(fileInfo.Name);
          bool found = false;
          foreach (var testFileInfo in destFiles)
          {
            // Names are compared as the file system does: ignoring case on Windows and macOS.
            if (string.Equals(fileInfo.Name, testFileInfo.Name, OperatingSystem.IsWindows() || OperatingSystem.IsMacOS() ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
            {
              found = true;

              string srcHash;
              string destHash;
              // Each digest becomes a lowercase hex string, so equal contents give equal strings.
              using(MD5 md5 = MD5.Create())
              {
                using (var stream = File.OpenRead(fileInfo.FullName))
                  srcHash = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty).ToLowerInvariant();
                using (var stream = File.OpenRead(testFileInfo.FullName))
                  destHash = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty).ToLowerInvariant();
              }

              if (srcHash != destHash)
              {
                Console.WriteLine("MD5 differs.");
                // Overwrite is true because a destination file of this name is known to exist.
                fileInfo.CopyTo(Path.Combine(destDir.FullName, fileInfo.Name), true);
                Console.WriteLine("File copied.");
              }
              else
              {
                Console.WriteLine("MD5 matches, skipping copy.");
              }
              // Stop at the first name match, so each source file is hashed against at most one
              // destination file.
              break;
            }
          }
          if (!found)
          {
            Console.WriteLine("File not found in destination folder.");
            // This overload does not overwrite, so a same-named file created after the listing
            // makes it throw and ends the run in the catch.
            fileInfo.CopyTo(Path.Combine(destDir.FullName, fileInfo.Name));
            Console.WriteLine("File copied.");
          }
        }

        Console.WriteLine();
        Console.WriteLine("Copying completed.");

      }
      catch (Exception ex)
      {
        Console.WriteLine("The following error occurred while copying files:");
        Console.WriteLine(ex.Message);
        intReturn = 1;
      }

      return intReturn;
    }

    private static void ShowHelp()
    {
      Console.WriteLine("");
      Console.WriteLine("Copy Updated Files Usage");
      Console.WriteLine("  This program will compare the files in a source folder and a destination folder");
      Console.WriteLine("    using an MD5 hash and copy any files that are different into the destination.");
      Console.WriteLine("");
      Console.WriteLine("-FileType FILE_TYPE");
      Console.WriteLine("    The type of files to compare and copy.  (e.g. *.dll)");
      Console.WriteLine("");
      Console.WriteLine("-SrcFolder FOLDER_PATH");
      Console.WriteLine("    The source folder.  (e.g. \\\\fileserver.example\\QADev)");
      Console.WriteLine("");
      Console.WriteLine("-DestFolder FOLDER_PATH");
      Console.WriteLine("    The destination folder path. (e.g. \\\\fileserver.example\\SSRS)");
      Console.WriteLine("");
      // With -DestFolder:C:\SSRS-Download, Arguments splits into at most three parts: "",
      // "DestFolder" and "C:\SSRS-Download", keeping the drive colon in the value.
      Console.WriteLine("NOTE: If the folder path contains a : or a - (e.g. C:\\SSRS-Download), FOLDER_PATH needs to be formatted like this to parse correctly:");
      Console.WriteLine("    -DestFolder:C:\\SSRS-Download");
      Console.WriteLine("");
    }
  }
}
