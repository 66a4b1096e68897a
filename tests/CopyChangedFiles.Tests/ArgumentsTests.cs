using Xunit;

namespace CopyChangedFiles.Tests
{
  public class ArgumentsTests
  {
    [Theory]
    // Each way of writing a switch and its value.
    [InlineData("-name value", "name", "value")]
    [InlineData("--name value", "name", "value")]
    [InlineData("/name value", "name", "value")]
    [InlineData("-name:value", "name", "value")]
    [InlineData("-name=value", "name", "value")]
    // One pair of quotes around a value, or around the whole argument, is dropped.
    [InlineData("-name 'value'", "name", "value")]
    [InlineData("-name=\"value\"", "name", "value")]
    [InlineData("\"-name=value\"", "name", "value")]
    // Names are case-insensitive.
    [InlineData("-NAME value", "Name", "value")]
    // The first value given wins.
    [InlineData("-name first -name second", "name", "first")]
    [InlineData("-name:first -name:second", "name", "first")]
    // A switch without a value reads "true"; one never given reads null; a stray value is dropped.
    [InlineData("-flag -name value", "flag", "true")]
    [InlineData("-name value -flag", "flag", "true")]
    [InlineData("-name value", "other", null)]
    [InlineData("stray -name value", "stray", null)]
    // Only the first : separates, so a drive letter stays in the value.
    [InlineData("-DestFolder:C:\\SSRS-Download", "DestFolder", "C:\\SSRS-Download")]
    public void ReadsSwitches(string commandLine, string name, string expected)
    {
      Arguments arguments = new Arguments(commandLine.Split(' '));

      Assert.Equal(expected, arguments[name]);
    }
  }
}
