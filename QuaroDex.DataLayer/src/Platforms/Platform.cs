/*
 * PlatformInformation stores a platform with its asset and output paths and reads and writes them
 * as a "platform" XML element. Platform is the abstract base that supplies an Id, a name and a
 * description. PlatformManager is a static registry that its static constructor fills with the
 * Win32 and default platforms, keyed by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace QuaroDex.DataLayer.Platforms
{
    public class PlatformInformation
    {
        public Platform Platform       { get; set; }
        public string AssetPath        { get; set; }
        public string OutputPath       { get; set; }

        public PlatformInformation()
        {
            // Empty paths and the default platform are the values kept when Load finds no matching
            // attribute.
            AssetPath = OutputPath = string.Empty;
            Platform = PlatformManager.DefaultPlatform;
        }

        public PlatformInformation Load(XElement item)
        {
            if (item.Attribute("id") != null)
            {
                // An unknown Id makes GetPlatform throw KeyNotFoundException, and malformed Guid
                // text makes the Guid constructor throw FormatException.
                Platform = PlatformManager.GetPlatform(new Guid(item.Attribute("id").Value));
            }

            if (item.Attribute("assetpath") != null)
            {
                AssetPath = item.Attribute("assetpath").Value;
            }

            if (item.Attribute("outputpath") != null)
            {
                OutputPath = item.Attribute("outputpath").Value;
            }

            return this;
        }

        public XElement Save()
        {
            // Null attributes are skipped by XElement, so empty paths and a null platform are left
            // out of the output.
            return new XElement("platform",
                                (Platform == null) ? null : new XAttribute("id", Platform.Id.ToString()),
                                (string.IsNullOrEmpty(AssetPath)) ? null : new XAttribute("assetpath", AssetPath),
                                (string.IsNullOrEmpty(OutputPath)) ? null : new XAttribute("outputpath", OutputPath));
        }
    }

    public abstract class Platform
    {
        protected Platform() { }
        public abstract Guid Id { get; }

        public abstract string Name { get; }

        public abstract string Description { get; }
    }

    public static class PlatformManager
    {
        static PlatformManager()
        {
            // Capacity 2 matches the two platforms registered below.
            platforms = new Dictionary<Guid, Platform>(2);
            var win32Platform = new Win32Platform();
            platforms.Add(win32Platform.Id, win32Platform);
            var defaultPlatform = new DefaultPlatform();
            platforms.Add(defaultPlatform.Id, defaultPlatform);
        }

        public static Platform DefaultPlatform
        {
            get
            {
                // Falls back to a new, unregistered DefaultPlatform instance if none is found in
                // the registry.
                return Platforms.Values.OfType<DefaultPlatform>().FirstOrDefault() ?? new DefaultPlatform();
            }
        }

        public static Dictionary<Guid, Platform> Platforms
        {
            get { return platforms; }
        }

        public static Platform GetPlatform(Guid id)
        {
            if (!platforms.ContainsKey(id))
            {
                throw new KeyNotFoundException("There is no platform with specified id: " + id);
            }

            return platforms[id];
        }

        private static readonly Dictionary<Guid, Platform> platforms;
    }
}
