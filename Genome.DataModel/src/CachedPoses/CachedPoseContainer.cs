/*
 * Holds a blueprint's cached poses in a dictionary keyed by pose Id, reads and writes them as one
 * XML element with a child per CachedPose, and makes default names for new poses. Load replaces
 * everything the container held, and Save writes every pose back under the same tag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BelraLor.Helpers;

namespace Genome.DataModel.CachedPoses
{
    /// <summary>
    /// The cached poses of a blueprint, keyed by pose Id. Pose names are unique in the blueprint.
    /// </summary>
    public sealed class CachedPoseContainer
    {
        public const string Tag = "cached_poses";
        private const string newNamePrefix = "New Cached Pose_";

        public Dictionary<Guid, CachedPose> Poses { get; } = new Dictionary<Guid, CachedPose>();

        public bool HasPoseWithName(string name)
        {
            return Poses.Values.Any(pose => pose.Name == name);
        }

        /// <summary>
        /// The prefix followed by the lowest free number; excludedNames are names taken elsewhere.
        /// </summary>
        public string GetUniqueCachedPoseName(IEnumerable<string> excludedNames = null)
        {
            // Only pose names that contain the prefix are collected, because only they can clash
            // with a generated name. The excluded names are added without that filter.
            var names = Poses.Values.Select(pose => pose.Name).Where(name => name.Contains(newNamePrefix)).ToList();
            if (excludedNames != null)
            {
                names.AddRange(excludedNames);
            }
            return NextNameGeneratorHelper.CreateNextName(names, newNamePrefix);
        }

        public CachedPoseContainer Load(XElement item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            // A wrong element name is rejected before Poses is cleared, so the container keeps its
            // current poses.
            if (item.Name.ToString() != Tag)
                throw new InvalidDataException("Cannot load cached poses because item is invalid");

            Poses.Clear();
            // Dictionary.Add throws on a repeated Id, which leaves the container holding only the
            // poses read before that point.
            item.Elements(CachedPose.Tag).ToList().ForEach(e =>
            {
                var pose = new CachedPose().Load(e);
                Poses.Add(pose.Id, pose);
            });
            return this;
        }

        public XElement Save()
        {
            return new XElement(Tag, Poses.Values.Select(pose => pose.Save()));
        }
    }
}
