/*
 * Writes a skill object much as the base compiler does, adding a "SkillType" data line and
 * handling the name and base-class fields by skill type. The object definition's Name serves as
 * the skill type name and is passed to the name and base-class field compilers. Output order is
 * the name, then the type line, then the SkillType line, then every other compiled field in Index
 * order.
 */
using System.IO;
using System.Linq;

using Stats.StatsCompiler.Attributes;
using Stats.StatsCompiler.Field;
using Stats.StatsDataModel.Stats.Fields;
using Stats.StatsDataModel.Stats.Object;

namespace Stats.StatsCompiler.StatObject
{
    [ExportTypeName("SkillData")]
    public sealed class SkillDataStatObjectCompiler : StatObjectCompiler
    {
        #region Constructors and Destructors

        public SkillDataStatObjectCompiler(Stats.StatsDataModel.Stats.Object.StatObject statObject)
            : base(statObject)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override void Compile(StreamWriter streamWriter)
        {
            // do this first, to set baseclass ValueAsString
            string skillTypeName = statObject.Definition.Name;
            var nameItem = statObject.Container.Items["Name"];
            new NameStatObjectFieldCompiler(nameItem).Compile(streamWriter, skillTypeName);

            // The type line uses the same owner definition ExportType that
            // StatObjectCompilerFactory used to pick this compiler.
            streamWriter.WriteLine(string.Format("{0} \"{1}\"", StatObjectCompiler.typeTag,
                                                    statObject.Owner.Owner.StatObjectDefinition.ExportType));
            streamWriter.WriteLine(string.Format("{0} \"SkillType\" \"{1}\"", StatObjectCompiler.dataTag,
                                                    skillTypeName));
            statObject.Container.Items.Values
            .Where(field => field.StatObjectFieldDefinition.IsCompiled && field != nameItem)
            .OrderBy(field => field.Index)
            .ToList()
            .ForEach(delegate(StatObjectField field)
                {
                    // An exact type match, so only BaseClassStatObjectField itself, and no
                    // subclass of it, gets the overload that receives the skill type name. All
                    // other fields go through the factory.
                    if (field.GetType() == typeof(BaseClassStatObjectField))
                    {
                        new BaseClassStatObjectFieldCompiler(field).Compile(streamWriter, skillTypeName);
                    }
                    else
                    {
                        StatObjectFieldCompilerFactory<StatObjectFieldCompiler>.
                            Create(field).Compile(streamWriter);
                    }
                }
                );
        }

        #endregion
    }
}
