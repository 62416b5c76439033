/*
 * Holds a name and UUID pair whose properties are marked PropertyHide for the SmartPropertyGrid. A
 * Resource can be built directly, copied from another, or parsed from comma-separated text, and it
 * compares by both fields.
 */
using System;
using VisualHint.SmartPropertyGrid;

namespace EoCPluginCSharp
{
    public class Resource
    {
        [PropertyHide]
        public string UUID { get; set; }

        [PropertyHide]
        public string Name { get; set; }

        public Resource(string name, string uuid)
        {
            Name = name;
            UUID = uuid;
        }

        public Resource()
        {
            Reset();
        }

        public Resource(Resource item)
        {
            Name = item.Name;
            UUID = item.UUID;
        }

        public override string ToString()
        {
            return String.Format("{0} , {1}", Name, UUID);
        }

        /// <summary>
        /// Splits on commas and accepts only input with exactly 18 fields, keeping just the first
        /// two, trimmed; any other count returns null. Example: "A, id" yields two fields and so
        /// returns null.
        /// </summary>
        public static Resource Parse(string atmosphereDescription)
        {
            string[] elements = atmosphereDescription.Split(new char[] { ',' });

            if (elements.Length == 18)
            {
                Resource atmo = new Resource()
                {
                    Name = elements[0].Trim(),
                    UUID = elements[1].Trim()
                };

                return atmo;
            }

            return null;
        }

        public void Reset()
        {
        }

        /// <summary>
        /// Requires the exact runtime type Resource, so an instance of a derived type never
        /// compares equal. The field comparison is left to ResourcesAreEqual.
        /// </summary>
        public override bool Equals(object obj)
        {
            // If parameter is null return false.
            if (obj == null || obj.GetType() != typeof(Resource))
            {
                return false;
            }

            Resource objAsResource = obj as Resource;

            return (objAsResource != null) && ResourcesAreEqual(objAsResource);
        }

        public bool ResourcesAreEqual(Resource selectedResource)
        {
            if (selectedResource == null)
            {
                return false;
            }

            return (Name.StringsAreNullOrEmptyOrEqual(selectedResource.Name) && UUID.StringsAreNullOrEmptyOrEqual(selectedResource.UUID));
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
