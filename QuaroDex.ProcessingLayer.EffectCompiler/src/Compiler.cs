/*
 * Public entry point that turns an effect into a complete save document. Both methods build the
 * same top-level element with a header (the file format version and a time value) and a version
 * block taken from the fixed constants. Compile then appends the effect's dependency list and the
 * full effect subtree. CompileForPreview leaves out the dependencies and uses the preview
 * compiler, which picks a different set of components. The class holds no state, so one instance
 * can serve any number of calls.
 */
using QuaroDex.DataLayer;
using System;
using System.Xml.Linq;

namespace QuaroDex.ProcessingLayer.EffectCompiler
{
  public sealed class Compiler
  {
    /// <summary>
    /// Format version written into the header, kept separate from the four-part version block
    /// below.
    /// </summary>
    private const int FileVersion = 2;

    private const int MajorVersion = 1;
    private const int MinorVersion = 0;
    private const int Revision = 0;
    private const int Build = 0;

    private const string HeaderTag = "header";
    private const string VersionTag = "version";
    private const string TimeTag = "time";
    private const string MajorTag = "major";
    private const string MinorTag = "minor";
    private const string RevisionTag = "revision";
    private const string BuildTag = "build";

    private const string TopLevelTag = "save";

    public XDocument Compile(Effect effect)
    {
      if (null == effect) throw new ArgumentNullException("effect");

      // The header's time attribute is only the millisecond part of the current local clock, so
      // its value ranges from 0 to 999.
      return new XDocument(
                            new XElement(TopLevelTag,
                                new XElement(HeaderTag,
                                            new XAttribute(VersionTag, FileVersion),
                                            new XAttribute(TimeTag, DateTime.Now.Millisecond)),
                                new XElement(VersionTag,
                                            new XAttribute(MajorTag, MajorVersion),
                                            new XAttribute(MinorTag, MinorVersion),
                                            new XAttribute(RevisionTag, Revision),
                                            new XAttribute(BuildTag, Build)),
                                new EffectDependenciesCompiler(effect).Compile(),
                                new EffectCompiler(effect).Compile()));
    }

    public XDocument CompileForPreview(Effect effect)
    {
      if (null == effect) throw new ArgumentNullException("effect");

      // Same header and version block as Compile; only the last child differs, and no dependency
      // element is written.
      return new XDocument(
                            new XElement(TopLevelTag,
                                new XElement(HeaderTag,
                                            new XAttribute(VersionTag, FileVersion),
                                            new XAttribute(TimeTag, DateTime.Now.Millisecond)),
                                new XElement(VersionTag,
                                            new XAttribute(MajorTag, MajorVersion),
                                            new XAttribute(MinorTag, MinorVersion),
                                            new XAttribute(RevisionTag, Revision),
                                            new XAttribute(BuildTag, Build)),
                                new PreviewEffectCompiler(effect).Compile()));
    }
  }
}
