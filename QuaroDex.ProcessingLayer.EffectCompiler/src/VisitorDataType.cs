/*
 * Data type codes. Members without an explicit value count up from the previous one, so UInt32 is
 * 5 and Mat2 is 14.
 */
namespace QuaroDex.ProcessingLayer.EffectCompiler
{
  public enum VisitorDataType
  {
    None,
    UInt8,

    Int32 = 4,
    UInt32,
    Float,
    Vec3 = 12,
    Vec4,
    Mat2,
    Bool = 19,
    FixedString = 22,
    LSString,
    Guid = 31
  }
}
