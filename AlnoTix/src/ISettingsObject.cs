/*
 * Persisted settings contract. Load returns an ISettingsObject, and callers should use that
 * returned object as the loaded result.
 */
using System.Xml.Serialization;

namespace AlnoTix
{
    public interface ISettingsObject
    {
        void Save();

        ISettingsObject Load();
        string Name { get; }

        string FileName { get; set; }
    }
}
