using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;


namespace CopyChangedFiles
{
  /// <summary>
  /// Parses switches written as -name, --name or /name. A value comes either as the next argument
  /// or after = or : in the same argument. Names are stored lowercased, and the first value given
  /// for a name wins.
  /// </summary>
  public class Arguments
  {
    private StringDictionary Parameters;

    public Arguments(string[] Args)
    {
      // Initialize private attributes.
      Parameters = new StringDictionary();

      // Create regex patterns.
      Regex spliter = new Regex("^-{1,2}|^/|=|:", RegexOptions.IgnoreCase | RegexOptions.Compiled);
      // Drops one optional quote at each end of a value.
      Regex remover = new Regex("^['\"]?(.*?)['\"]?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

      // Initialize local attributes.
      string Parameter = null;
      string[] Parts;

      // Process all arguments.
      foreach (string Txt in Args)
      {
        // Strip quotes if any.
        string ArgumentStr = Txt;
        if (Txt.StartsWith("\"") && Txt.EndsWith("\""))
        {
          ArgumentStr = Txt.Substring(1, Txt.Length - 2); // chop them off
        }

        // Look for new parameters (-,/ or --) and a possible enclosed value (=,:).
        Parts = spliter.Split(ArgumentStr, 3);
        
        // Split stops at three parts, so only the first = or : after the name separates.
        // "-DestFolder:C:\SSRS-Download" gives "", "DestFolder", "C:\SSRS-Download".
        switch (Parts.Length)
        {
          // Found a value (for the last parameter found (space separator)).
          case 1:
            // A bare value with no pending switch is discarded.
            if (Parameter != null)
            {
              if (!Parameters.ContainsKey(Parameter))
              {
                Parts[0] = remover.Replace(Parts[0], "$1");
                Parameters.Add(Parameter, Parts[0]);
              }
              Parameter = null;
            }
            break;

          // Found a parameter (last one is missing its value -> set to true).
          case 2:
            // if previous parameter was not found, set to true and continue
            if (Parameter != null && !Parameters.ContainsKey(Parameter))
            {
              Parameters.Add(Parameter, "true");
            }
            Parameter = Parts[1].ToLower();
            break;

          // Parameter with enclosed value.
          case 3:
            // If previous parameter was not found, set to true and continue
            if (Parameter != null && !Parameters.ContainsKey(Parameter))
            {
              Parameters.Add(Parameter, "true");
            }
            Parameter = Parts[1].ToLower();
            // If more than one "-/" we still get only the name of the parameter (i.e. "/param")
            if (!Parameters.ContainsKey(Parameter))
            {
              Parts[2] = remover.Replace(Parts[2], "$1");
              Parameters.Add(Parameter, Parts[2]);
            }
            Parameter = null; // Value was returned
            break;
        }
      }

      // In case last parameter is missing its value, set to true.
      if (Parameter != null && !Parameters.ContainsKey(Parameter))
      {
        Parameters.Add(Parameter, "true");
      }
    }

  /// <summary>
  /// Lowercases the lookup to match the stored keys. Returns null when the switch was never given.
  /// </summary>
  public string this [string Param]
  {
    get { return Parameters[Param.ToLower()]; }
  }
  }
}
