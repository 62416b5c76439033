/*
 * Keeps the animation sequences of one blueprint, keyed by id, and ensures every non-None short
 * name in ShortNameListManager has an entry. The constructor creates one entry per such name. Load
 * replaces the whole set with the XML contents, then adds fresh entries for names the file did not
 * cover. Save writes only the sequences the blueprint contains or that have a resource assigned,
 * so auto-created empty entries are dropped on save and recreated on the next load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Genome.DataModel.ShortNames;

namespace Genome.DataModel.AnimationSequences
{
    public class AnimationSequenceContainer
    {
        public Dictionary<Guid, AnimationSequence> AnimationSequences { get; } = new Dictionary<Guid, AnimationSequence>();

        public const string Tag = "animation_sequences";

        private readonly AnimationBlueprint blueprint;

        public AnimationSequenceContainer(AnimationBlueprint blueprint)
        {
            if (blueprint == null)
            {
                throw new ArgumentNullException(nameof(blueprint));
            }

            // Each entry gets a new random Id and an empty ResourceId.
            ShortNameListManager.Instance
                .Names
                .Where(e => !e.IsNone)
                .Select(e => new AnimationSequence { Id = Guid.NewGuid(), ShortName = e })
                .ToList()
                .ForEach(e => AnimationSequences.Add(e.Id, e));

            this.blueprint = blueprint;
        }

        public AnimationSequenceContainer Load(XElement item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            if (item.Name.ToString() != Tag)
            {
                throw new InvalidDataException("Cannot load an animation blueprint because item is invalid");
            }

            // This also discards the entries the constructor created, so only the file and the
            // top-up below decide the contents.
            AnimationSequences.Clear();

            // The key comes from the same id attribute the sequence parses, and a duplicate id in
            // the file makes Dictionary.Add throw.
            item.Elements(AnimationSequence.Tag).ToList().ForEach(e => AnimationSequences.Add(new Guid(e.Attribute(AnimationSequence.IdTag).Value), new AnimationSequence().Load(e)));

            // For example, with names A, B and C and a file holding only A, new entries are
            // created for B and C. Except also collapses repeated names, so each missing name is
            // added once.
            ShortNameListManager.Instance
                .Names
                .Where(e => !e.IsNone)
                .Except(AnimationSequences.Values.Select(animationSequence => animationSequence.ShortName))
                .Select(e => new AnimationSequence { Id = Guid.NewGuid(), ShortName = e })
                .ToList()
                .ForEach(e => AnimationSequences.Add(e.Id, e));

            return this;
        }

        public XElement Save()
        {
            // A sequence with Guid.Empty as its resource that the blueprint does not contain is
            // left out of the output.
            return new XElement(Tag,
                AnimationSequences.Values
                .Where(animationSequence => blueprint.Contains(animationSequence) || animationSequence.ResourceId != System.Guid.Empty)
                .Select(animationSequence => animationSequence.Save())
            );
        }
    }
}
