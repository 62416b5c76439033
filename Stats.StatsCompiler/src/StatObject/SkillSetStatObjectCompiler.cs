/*
 * Writes a skill set. A top-level object writes all its non-internal fields, then those of every
 * sub-stat in the same owner whose BaseClass is this object, in Index order. Sub-stats write
 * nothing when compiled on their own, so their fields appear only through their base. Fields are
 * compiled with the SkillSetFieldCompiler factory rather than the general one.
 */
using System.IO;
using System.Linq;
using Stats.StatsCompiler.Field;
using Stats.StatsCompiler.Field.SkillSet;
using Stats.StatsDataModel.Stats.Fields;
using Stats.StatsDataModel.Stats.Object;

namespace Stats.StatsCompiler.StatObject
{
    /// <summary>
    /// Carries no ExportTypeName attribute, so the factory scan in StatObjectCompiler.cs maps no
    /// export type to this class.
    /// </summary>
    public class SkillSetStatObjectCompiler : StatObjectCompiler
    {
        #region Constructors and Destructors

        public SkillSetStatObjectCompiler(Stats.StatsDataModel.Stats.Object.StatObject statObject) 
            : base(statObject)
        {}

        #endregion

        #region Public Methods and Operators

        public override void Compile(StreamWriter streamWriter)
        {
            if (!statObject.IsSubStat)
            {
                // Own fields are taken in NonInternalItems order, with no IsCompiled filter and no
                // Index sort.
                statObject.Container.NonInternalItems.ToList().ForEach(delegate(StatObjectField field)
                {
                        StatObjectFieldCompilerFactory<SkillSetFieldCompiler>.Create(field).Compile(streamWriter);
                });
                
                statObject.Owner.Items.Values.Where(stat => stat.IsSubStat && stat.BaseClass == statObject)
                    .OrderBy(stat => stat.Index).ToList().ForEach(delegate(Stats.StatsDataModel.Stats.Object.StatObject stat)
                        {
                            stat.Container.NonInternalItems.ToList().ForEach(delegate(StatObjectField field)
                            {
                                StatObjectFieldCompilerFactory<SkillSetFieldCompiler>.Create(field).Compile(streamWriter);
                            }
                            );
                        }
                    );
            }
        }

        #endregion
    }
}
