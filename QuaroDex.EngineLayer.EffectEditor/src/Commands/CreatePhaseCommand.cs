/*
 * Creates a phase of a given type and inserts it into an effect document's visual effect at a
 * fixed index, as an undoable command. Do builds a new phase with a fresh id, a duration of 1 and
 * a play count chosen by type. Undo removes that phase, and Redo inserts the same instance at the
 * stored index again.
 */
using System;
using System.Linq;
using QuaroDex.DataLayer;
using QuaroDex.EngineLayer.EffectEditor.Documents;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    class CreatePhaseCommand : Command
    {
        private Phase CreatedPhase { get; set; }
        private readonly Phase.PhaseType phaseType;
        /// <summary>
        /// Used by both Do and Redo, so Redo puts the phase back at the position it was first
        /// given.
        /// </summary>
        private readonly int insertIndex;
        private readonly EffectDocument effect;

        public CreatePhaseCommand(Phase.PhaseType phaseType, int insertIndex, EffectDocument effect) : base("Create phase")
        {
            if (effect == null)
            {
                throw new ArgumentNullException("effect", "Effect can't be equal to null");
            }

            this.phaseType = phaseType;
            this.insertIndex = insertIndex;
            this.effect = effect;
        }

        public override void Do()
        {
            AddNewPhase();

            base.Do();
        }

        public override void Undo()
        {
            effect.VisualEffect.Phases.Remove(CreatedPhase);

            base.Undo();
        }

        public override void Redo()
        {
            effect.VisualEffect.Phases.Insert(insertIndex, CreatedPhase);

            base.Redo();
        }

        private void AddNewPhase()
        {
            // Phase types not listed below keep a play count of 5. Loop uses -1, and LeadIn
            // and LeadOut use 1.
            int playCount = 5;
            switch (phaseType)
            {
                case Phase.PhaseType.LeadIn:
                    playCount = 1;
                    break;
                case Phase.PhaseType.Loop:
                    playCount = -1;
                    break;
                case Phase.PhaseType.LeadOut:
                    playCount = 1;
                    break;
            }

            CreatedPhase = new Phase(effect.VisualEffect);
            // Picks the first definition whose name equals the phase type's string form. First
            // throws InvalidOperationException when none matches.
            CreatedPhase.PhaseDefinition =
                ComponentInstance.Definition.PhaseDefinitions.First(
                    pd => (pd.Name == Phase.ConvertPhaseTypeToString(phaseType)));
            CreatedPhase.Id = Guid.NewGuid();
            // DefinitionId copies the id of the definition chosen above.
            CreatedPhase.DefinitionId = CreatedPhase.PhaseDefinition.Id;
            CreatedPhase.Duration = 1f;
            CreatedPhase.PlayCount = playCount;
            effect.VisualEffect.Phases.Insert(insertIndex, CreatedPhase);
        }
    }
}
