/*
 * Builds a component from a factory and places it on a track between a start and end time, as an
 * undoable command. Do creates a new component each time it runs. Undo detaches that component by
 * clearing its Track, and Redo reattaches the same instance to the stored track rather than
 * building another.
 */
using System;
using QuaroDex.DataLayer;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    class CreateComponentCommand : Command
    {
        /// <summary>
        /// Set by Do. Undo and Redo read it, so they need Do to have run first.
        /// </summary>
        private Component CreatedComponent { get; set; }
        private readonly Track track;
        private readonly ComponentFactory componentFactory;
        private readonly float startTime;
        private readonly float endTime;

        public CreateComponentCommand(Track track, ComponentFactory componentFactory, float startTime, float endTime) : base("Create component")
        {
            if (track == null)
            {
                throw new ArgumentNullException("track", "Track can't be equal to null");
            }
            if (componentFactory == null)
            {
                throw new ArgumentNullException("componentFactory", "Component factory can't be equal to null");
            }

            this.track = track;
            this.componentFactory = componentFactory;
            this.startTime = startTime;
            this.endTime = endTime;
        }

        public override void Do()
        {
            AddNewComponent();

            base.Do();
        }
      
        public override void Undo()
        {
            CreatedComponent.Track = null;

            base.Undo();
        }

        public override void Redo()
        {
            CreatedComponent.Track = track;

            base.Redo();
        }

        /// <summary>
        /// Properties are synced and default modules created before the times are set, and the
        /// track is assigned last. The name and display name both come from the factory's name.
        /// </summary>
        private void AddNewComponent()
        {
            CreatedComponent = componentFactory.CreateComponent();
            CreatedComponent.Properties.SyncProperties();
            CreatedComponent.ComponentFactory = componentFactory;
            CreatedComponent.Name = (componentFactory).Name;
            CreatedComponent.DisplayName = CreatedComponent.Name;
            CreatedComponent.Modules.CreateDefault();
            CreatedComponent.Start = startTime;
            CreatedComponent.End = endTime;
            CreatedComponent.Track = track;
        }
    }
}
