/*
 * Declares named type converters for resource properties. Each class is empty and takes all its
 * conversion behaviour from the base it extends.
 */
namespace DortaLor
{
    public class AbstractResourceTypeConverter : UniqueIDTypeConverter
    {
    }

    public class MaterialResourceTypeConverter : MaterialResourceIDTypeConverter
    {
    }

    public class MeshProxyResourceTypeConverter : MeshProxyResourceIDTypeConverter
    {
    }

    public class AtmosphereResourceTypeConverter : AtmosphereResourceIDTypeConverter
    {
    }

    public class VisualSetResourceTypeConverter : VisualSetResourceIDTypeConverter
    {
    }

    public class StatsAreaResourceTypeConverter : UniqueIDTypeConverter
    {
    }
}
