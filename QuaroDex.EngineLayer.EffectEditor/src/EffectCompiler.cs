/*
 * Turns an effect source XML file into compiled output. The source is loaded into an Effect built
 * from the shared ComponentInstance definitions, moved to the new format by EffectTransformer and
 * compiled, and the resulting XML is written and then passed to MObjectVisitor for LSF conversion.
 * Build also refreshes the effect resources whose name matches the source file. CompileForPreview
 * starts from an Effect already in memory and skips the save-permission check. The static
 * constructor creates the one instance.
 */
using System.Linq;
using System.Xml.Linq;

using QuaroDex.DataLayer;
using QuaroDex.ProcessingLayer.EffectCompiler;

using AlnoTix;
using DortaLor;
using Effect = QuaroDex.DataLayer.Effect;

using LSCore = BelraLor;

namespace QuaroDex.EngineLayer.EffectEditor
{
    public sealed class EffectCompiler
    {
        public static EffectCompiler Instance { get; private set; }

        static EffectCompiler()
        {
            Instance = new EffectCompiler();
        }

        private EffectCompiler()
        {
        }

        /// <summary>
        /// Compile the effect for an editor
        /// </summary>
        /// <param name="sourceFileName">The name of the source file to compile</param>
        /// <param name="compiledFileName">The name of the output file</param>
        public void Compile(string sourceFileName, string compiledFileName)
        {
            // The Effect reads the property and module definitions held in ComponentInstance, so
            // it relies on the plugin having loaded them.
            Effect effect = new Effect(ComponentInstance.Definition.PropertyDefinitionContainer, ComponentInstance.Definition.ModuleDefinition);
            XDocument document = null;

            // The source stream is closed once XDocument.Load has read it, so the file is not held
            // open during compilation.
            using (var stream = LSCore.IO.File.Open(sourceFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                document = XDocument.Load(stream);
            }

            effect.Load(document.Root);
            // The transformation runs between loading and compiling, so the compiler only sees the
            // converted effect.
            EffectTransformer.ToNewFormat(effect);

            XDocument doc = new Compiler().Compile(effect);

            // If PrepareForSave refuses, nothing is written or converted and the method returns
            // without any signal.
            if (FileAccess.Instance.PrepareForSave(compiledFileName, true))
            {
                using (var writer = new System.IO.StreamWriter(LSCore.IO.File.Open(compiledFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write)))
                {
                    doc.Save(writer);
                }
                // Conversion has to come after the using block, because the writer must be
                // disposed and flushed before the file is read back.
                ConvertToBinary(compiledFileName);
            }
        }

        public void Build(string sourceFileName, string compiledFileName)
        {
            Compile(sourceFileName, compiledFileName);
            var effectName = LSCore.Path.GetFileNameWithoutExtension(sourceFileName);
            // Resources are matched by exact name against the source file name without its
            // extension, so "fire.xml" matches a resource named "fire". This also runs when
            // Compile skipped the write.
            var resources = ResourceManager.Instance.GetResources().Values.OfType<EffectResource>().Where(item => item.Name == effectName).ToList();
            resources.ForEach(resource => ResourceManager.Instance.UpdateEffectResource(resource));
            // Changes are saved once, after every matching resource has been updated.
            ResourceManager.Instance.Save();
        }

        public void CompileForPreview(Effect effect, string compiledFileName)
        {
            // There is no PrepareForSave call here, so any existing file at compiledFileName is
            // overwritten.
            XDocument doc = new Compiler().CompileForPreview(effect);

            using (var writer = new System.IO.StreamWriter(LSCore.IO.File.Open(compiledFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write)))
            {
                doc.Save(writer);
            }
            ConvertToBinary(compiledFileName);
        }

        private void ConvertToBinary(string compiledFileName)
        {
            MObjectVisitor converter = new MObjectVisitor();
            // The written XML is loaded with the "lsx" format tag before it is converted.
            converter.Load(compiledFileName, "lsx");
            converter.ConvertToLsf(compiledFileName);
        }
    }
}
