/*
 * Property type codes used by the compilers; each member's numeric value is its position, starting
 * at zero.
 */
namespace QuaroDex.ProcessingLayer.EffectCompiler.PropertyCompiler
{
  enum PropertyType
  {
    ePropertyType_Boolean,
    ePropertyType_Integer,
    ePropertyType_IntegerRange,
    ePropertyType_ColorARGBKeyFrame,
    ePropertyType_Float,
    ePropertyType_FloatRange,
    ePropertyType_FloatKeyFrame,
    ePropertyType_String,
    ePropertyType_Vector3,
    ePropertyType_FixedFunction,
    ePropertyType_FixedString,
    /// <summary>
    /// Equals the number of members before it, which is eleven.
    /// </summary>
    ePropertyType_Count
  }
}
