using System;
using System.IO;
using Shell.NET.XmlValidate;
using Xunit;

public class XmlValidateTests
{
  private class Cli : App {}

  /// <summary>
  /// The {0} slot takes namespace attributes; the schema's root r holds one to nine elements n of
  /// type int.
  /// </summary>
  private const string Xsd =
    "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema' {0} elementFormDefault='qualified'>" +
    "<xs:element name='r'><xs:complexType><xs:sequence>" +
    "<xs:element name='n' type='xs:int' maxOccurs='9'/></xs:sequence></xs:complexType></xs:element></xs:schema>";

  private int m_rc;

  public XmlValidateTests()
    {
    string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    Directory.CreateDirectory(Path.Combine(dir, "d"));
    Directory.SetCurrentDirectory(dir);
    File.WriteAllText("good.xml", "<a><b/></a>");
    File.WriteAllText("bad.xml", "<a>\n<b></c></a>");
    }

  private string Run(params string[] args)
    {
    StringWriter output = new StringWriter();
    Console.SetOut(output);
    m_rc = new Cli().Enter(args);
    return output.ToString();
    }

  [Fact]
  public void WellFormedness()
    {
    Assert.Equal("Validation ok !\n", Run("good.xml"));
    string output = Run("bad.xml");
    Assert.Contains("  Line    : 2\n", output);
    Assert.EndsWith("Validation failed with 1 error(s) encountered!\n", output);
    }

  [Fact]
  public void SchemaValidationCountsEveryError()
    {
    File.WriteAllText("s.xsd", string.Format(Xsd, "targetNamespace='urn:t' xmlns='urn:t'"));
    File.WriteAllText("v.xml", "<r xmlns='urn:t'><n>1</n></r>");
    // Both n values fail the int type, giving the two errors counted below.
    File.WriteAllText("iv.xml", "<r xmlns='urn:t'><n>x</n><n>y</n></r>");
    Assert.Equal("Validation ok !\n", Run("-s", "s.xsd", "v.xml"));
    string output = Run("-s", "s.xsd", "iv.xml");
    Assert.Equal(2, output.Split("Validation error : ").Length - 1);
    Assert.EndsWith("Validation failed with 2 error(s) encountered!\n", output);
    }

  [Fact]
  public void SchemaWithoutTargetNamespace()
    {
    File.WriteAllText("s.xsd", string.Format(Xsd, ""));
    File.WriteAllText("v.xml", "<r><n>1</n></r>");
    Assert.Equal("Validation ok !\n", Run("-s", "s.xsd", "v.xml"));
    // With no target namespace the schema declares only r, so good.xml's root a is reported.
    Assert.Contains("Validation error : ", Run("-s", "s.xsd", "good.xml"));
    }

  [Fact]
  public void PatternHeadsEachMatchedFileInNameOrder()
    {
    File.WriteAllText("d/b1.xml", "<b/>");
    File.WriteAllText("d/a1.xml", "<a/>");
    File.WriteAllText("d/a.xml", "<a/>");
    // ?1 matches a1.xml and b1.xml but not a.xml, and the expected text heads each matched file,
    // in name order.
    Assert.Equal("===> d/a1.xml <===\nValidation ok !\n===> d/b1.xml <===\nValidation ok !\n", Run("d/?1.xml"));
    }

  [Fact]
  public void ErrorCounterStartsAgainForEachFile()
    {
    Assert.EndsWith("===> good.xml <===\nValidation ok !\n", Run("bad.xml", "good.xml"));
    }

  [Fact]
  public void UnknownOptionShowsUsageAndValidatesNothing()
    {
    StringWriter error = new StringWriter();
    Console.SetError(error);
    Assert.Equal("", Run("-x", "good.xml"));
    Assert.Equal(1, m_rc);
    // The usage column is padded to 12 characters: "-s schema" is 9, so 3 padding spaces plus the
    // separator give the four spaces shown.
    Assert.Contains("-s schema    name of the xsd schema to validate against.", error.ToString());
    }
}
