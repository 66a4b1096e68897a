/*
 * Tests drive the whole program by calling its entry point with an argument array, then check the
 * returned exit code and the captured console text. Each test gets its own random folder under the
 * temp path, filled through MakeFile and removed by Dispose once the test ends. Source and
 * destination trees live under "from" and "to" inside that folder. The copy tests pass absolute
 * paths, so the program's working directory does not matter.
 */
using System;
using System.IO;
using Xunit;

namespace CopyChangedFiles.Tests
{
  /// <summary>
  /// Runs the program through its own Main with Console captured, so these stay in one class.
  /// </summary>
  public class ProgramTests : IDisposable
  {
    /// <summary>
    /// Created when the test object is built, so every test starts with an empty folder that
    /// already exists.
    /// </summary>
    private readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

    public void Dispose()
    {
      // The recursive delete also removes every subfolder and file the test created.
      Directory.Delete(root, true);
    }

    private static (int, string) Run(params string[] args)
    {
      TextWriter original = Console.Out;
      var output = new StringWriter();
      Console.SetOut(output);
      try
      {
        // The argument array is wrapped in an object array so it is passed as Main's single
        // parameter rather than spread. The cast requires Main to return int.
        int code = (int)typeof(Arguments).Assembly.EntryPoint.Invoke(null, new object[] { args });
        return (code, output.ToString());
      }
      finally
      {
        // Restoring in finally keeps later output off this StringWriter even when Main throws.
        Console.SetOut(original);
      }
    }

    private string MakeFile(string folder, string name, string text)
    {
      string path = Path.Combine(root, folder, name);
      // Creates "from" or "to" on first use.
      Directory.CreateDirectory(Path.GetDirectoryName(path));
      File.WriteAllText(path, text);
      return path;
    }

    [Fact]
    public void HelpSwitchShowsUsage()
    {
      var (code, output) = Run("/?");

      Assert.Equal(0, code);
      Assert.Contains("Copy Updated Files Usage", output);
      Assert.Contains("-DestFolder FOLDER_PATH", output);
    }

    /// <summary>
    /// Each missing switch has its own exit code: FileType 1, SrcFolder 2, DestFolder 3.
    /// </summary>
    [Theory]
    [InlineData("FileType", 1, "-SrcFolder", "from", "-DestFolder", "to")]
    [InlineData("SrcFolder", 2, "-FileType", "*.txt", "-DestFolder", "to")]
    [InlineData("DestFolder", 3, "-FileType", "*.txt", "-SrcFolder", "from")]
    public void MissingSwitchIsRefusedWithItsExitCode(string missing, int expected, params string[] args)
    {
      var (code, output) = Run(args);

      Assert.Equal(expected, code);
      Assert.StartsWith("Missing required parameter: " + missing, output);
      Assert.Contains("Copy Updated Files Usage", output);
    }

    [Fact]
    public void CopiesNewAndChangedFilesAndSkipsEqualOnes()
    {
      MakeFile("from", "same.txt", "same");
      MakeFile("from", "changed.txt", "v2");
      MakeFile("from", "new.txt", "new");
      MakeFile("from", "other.log", "other");
      string same = MakeFile("to", "same.txt", "same");
      string changed = MakeFile("to", "changed.txt", "v1");
      DateTime old = new DateTime(2000, 1, 1);
      // An old timestamp makes any rewrite of this file visible in the later check.
      File.SetLastWriteTime(same, old);

      // Mixes the space-separated form with the colon form.
      var (code, output) = Run("-FileType", "*.txt", "-SrcFolder:" + Path.Combine(root, "from"), "-DestFolder:" + Path.Combine(root, "to"));

      Assert.Equal(0, code);
      Assert.Contains("MD5 matches, skipping copy.", output);
      Assert.Contains("MD5 differs.", output);
      Assert.Contains("File not found in destination folder.", output);
      // The completion message must be the last line written.
      Assert.EndsWith("Copying completed." + Environment.NewLine, output);
      Assert.Equal(old, File.GetLastWriteTime(same));
      Assert.Equal("v2", File.ReadAllText(changed));
      Assert.Equal("new", File.ReadAllText(Path.Combine(root, "to", "new.txt")));
      Assert.False(File.Exists(Path.Combine(root, "to", "other.log")));
    }

    [Fact]
    public void CreatesMissingDestinationFolder()
    {
      MakeFile("from", "a.txt", "a");

      var (code, _) = Run("-FileType", "*.txt", "-SrcFolder:" + Path.Combine(root, "from"), "-DestFolder:" + Path.Combine(root, "to", "nested"));

      Assert.Equal(0, code);
      Assert.Equal("a", File.ReadAllText(Path.Combine(root, "to", "nested", "a.txt")));
    }

    [Fact]
    public void MissingSourceFolderFailsTheRun()
    {
      var (code, output) = Run("-FileType", "*.txt", "-SrcFolder:" + Path.Combine(root, "nosuch"), "-DestFolder:" + Path.Combine(root, "to"));

      // A missing source folder ends with exit code 1, and the error text includes the folder
      // name.
      Assert.Equal(1, code);
      Assert.Contains("The following error occurred while copying files:", output);
      Assert.Contains("nosuch", output);
    }
  }
}
