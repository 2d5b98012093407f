/*
 * Gives a command-line program a shared option parser. A subclass registers single-letter options
 * with AddCmdLineOption, then Enter parses the leading dash arguments into the option table and
 * leaves the remaining arguments in m_opttail. It then checks required options and runs Main, and
 * subclasses read the parsed values through GetOption. A parse error or a missing required option
 * writes the message, UsageLines and an option table to standard error, and Enter returns 1, as it
 * also does for any exception escaping Main.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace LR.App
{
  // Base of a command-line program: options in front, the rest of the arguments in m_opttail.
  public abstract class CmdLineApp
  {
  private class Option
    {
    public string m_usage, m_description, m_default, m_value;
    public bool   m_hasValue, m_required;
    }

  /// <summary>
  /// Keyed by the letter after the dash; registering the same letter twice replaces the earlier
  /// option.
  /// </summary>
  private Dictionary<char, Option> m_options = new Dictionary<char, Option>();
  protected string[] m_opttail = new string[0];

  protected CmdLineApp()
    {
    }

  protected TextWriter StdOut
    {
    get { return Console.Out; }
    }

  protected abstract string[] UsageLines { get; }

  protected abstract int Main();

  protected void AddCmdLineOption(string name, char shortName, bool hasValue, bool required,
                                  string defaultValue, string usage, string description)
    {
    Option opt = new Option();
    opt.m_hasValue    = hasValue;
    opt.m_required    = required;
    opt.m_default     = defaultValue;
    opt.m_usage       = usage;
    opt.m_description = description;
    m_options[shortName] = opt;
    }

  protected string GetOption(char shortName)
    {
    Option opt = m_options[shortName];
    return opt.m_value ?? opt.m_default ?? "";
    }

  protected virtual bool AdjustCmdLineOptions()
    {
    foreach (KeyValuePair<char, Option> kv in m_options)
      {
      if (kv.Value.m_required  &&  kv.Value.m_value == null)
        {
        return Usage("missing option -" + kv.Key);
        }
      }
    return true;
    }

  public int Enter(string[] args)
    {
    int i = 0;
    // Parsing stops at the first argument not starting with a dash, so options must come before
    // file names; a lone "-" or a "-ab" fails the length check below.
    for (; i < args.Length  &&  args[i].StartsWith("-"); i++)
      {
      Option opt;
      if (args[i].Length != 2  ||  !m_options.TryGetValue(args[i][1], out opt))
        {
        Usage("unknown option " + args[i]);
        return 1;
        }
      if (!opt.m_hasValue)
        {
        // A flag gets "" rather than staying null, because a non-null value is how
        // AdjustCmdLineOptions tells that it was given.
        opt.m_value = "";
        }
      else if (++i < args.Length)
        {
        opt.m_value = args[i];
        }
      else
        {
        Usage("option " + args[i - 1] + " needs a value");
        return 1;
        }
      }
    m_opttail = args[i..];
    if (!AdjustCmdLineOptions()) return 1;
    try
      {
      return Main();
      }
    catch (Exception ex)
      {
      Console.Error.WriteLine(ex.Message);
      return 1;
      }
    }

  private bool Usage(string error)
    {
    Console.Error.WriteLine(error);
    foreach (string line in UsageLines)
      {
      Console.Error.WriteLine(line);
      }
    foreach (Option opt in m_options.Values)
      {
      Console.Error.WriteLine("  {0,-12} {1}", opt.m_usage, opt.m_description);
      }
    // Always false, so AdjustCmdLineOptions can return its result directly as the failure.
    return false;
    }
  }
}
