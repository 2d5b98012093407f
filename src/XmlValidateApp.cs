/*
 * Checks XML files given as file patterns on the command line for well-formedness and, when the -s
 * option names an XSD file, validates them against that schema. AdjustCmdLineOptions stores the
 * schema path, and Main expands the patterns and passes each file to Validate. For each file,
 * Validate resets the shared error counter and reads the whole document. OnValidationError and the
 * XmlException handler both add to that counter, and the per-file verdict comes from it. Main
 * returns 0 whatever the outcome, so failures show only in the printed text.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using LR.App;
using LR.IO;

namespace Shell.NET.XmlValidate
{
  // NOTE doxygen C# support is still buggy in version 1.3.9.1
  // We use a dummy class to force correct output for the namespace!
  class NamespaceDoc {}

  public class App : CmdLineApp
  {
  /// <summary>
  /// Schema path from -s. When it is empty no schema is added, so the default ValidationType
  /// applies and only well-formedness is checked.
  /// </summary>
  private string m_schema;
  /// <summary>
  /// Error count for the current file. Validate resets it, and both the validation handler and the
  /// XmlException handler increment it.
  /// </summary>
  private int    m_error;

  [STAThread]
  static void Main(string[] args)
    {
    LR.App.CmdLineApp app = new App();
    System.Environment.Exit(app.Enter(args));
    }

  protected App() : base()
    {
    AddCmdLineOption("schema", 's', true, false, "", "-s schema",
      "name of the xsd schema to validate against.");
    }

  protected override string[] UsageLines
    {
    get
      {
      string[] lines = { "usage: XmlValidate [options] filepattern*" };
      return lines;
      }
    }

  protected override bool AdjustCmdLineOptions()
    {
    if (!base.AdjustCmdLineOptions()) return false;

    m_schema = GetOption('s');
    return true;
    }

  //*************************************************************************
  // Main
  //*************************************************************************

  protected override int Main()
    {
    // m_opttail holds the file patterns left after the options. If there are none, nothing is read
    // and 0 is returned.
    if (m_opttail != null  &&  m_opttail.Length > 0)
      {
      DirectoryScanner ds = new DirectoryScanner(m_opttail);
      foreach (string fname in ds.FileNames)
        {
        // The header names each file when more than one file is matched.
        if (ds.FileNames.Length > 1)
          {
          StdOut.WriteLine("===> {0} <===", FileLib.RelativeName(fname));
          }
        Validate(fname);
        }
      }
    return 0;
    }

  //*************************************************************************
  // Methods
  //*************************************************************************

  private void Validate(string fname)
    {
    m_error = 0;
    XmlReaderSettings settings = new XmlReaderSettings();
    // With a handler attached, schema violations are reported to OnValidationError instead of
    // thrown, so reading continues past them.
    settings.ValidationEventHandler += new ValidationEventHandler(OnValidationError);

    if (!m_schema.Equals(""))
      {
      // The schema is registered under the targetNamespace read from its own file, or "" if none
      // is found.
      settings.Schemas.Add(GetTargetNamespace(m_schema), m_schema);
      settings.ValidationType = ValidationType.Schema;
      }
    XmlTextReader tr = new XmlTextReader(fname);
    XmlReader     r  = XmlReader.Create(tr, settings);
    try
      {
      // Reading to the end drives validation, and each node is checked as it is read.
      while (r.Read()) {}
      }
      catch(XmlException ex)
        {
        // A well-formedness error ends reading this file. For example, two schema violations
        // followed by broken markup give a count of 3.
        m_error++;
        StdOut.WriteLine(ex.Message);
        StdOut.WriteLine("  Line    : {0}", ex.LineNumber);
        StdOut.WriteLine("  Position: {0}", ex.LinePosition);
        StdOut.WriteLine("");
        StdOut.WriteLine("Reader position:");
        StdOut.WriteLine("  Line    : {0}", tr.LineNumber);
        StdOut.WriteLine("  Position: {0}", tr.LinePosition);
        StdOut.WriteLine("");
        }
    r.Close();

    if (m_error == 0)
      {
      StdOut.WriteLine("Validation ok !");
      }
    else
      {
      StdOut.WriteLine("Validation failed with {0} error(s) encountered!", m_error);
      }
    }

  private void OnValidationError(object sender,
                                 ValidationEventArgs e)
    {
    m_error++;
    StdOut.WriteLine("Validation error : {0}", e.Message);
    }

  private string GetTargetNamespace(string source)
  {
      XmlTextReader r = null;
      try
      {
        r = new XmlTextReader(source);
        r.WhitespaceHandling = WhitespaceHandling.None;
        while (r.Read())
        {
            // Only elements whose local name is schema are examined, so prefixed xs:schema roots
            // also match.
            if (r.NodeType == XmlNodeType.Element && r.LocalName == "schema")
            {
                while(r.MoveToNextAttribute())
                {
                  if (r.Name == "targetNamespace")
                  {
                    return r.Value;
                  }
                }
            }
        }
      }
      catch(Exception )
      {
      }
      finally
      {
        if (r != null) r.Close();
      }
      return "";
    }
  }
}
