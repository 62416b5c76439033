/*
 * View-model for a float input socket whose default is edited as text. SyncToModel formats the
 * model's float into the DefaultValue string. CommitChanges parses that text: a changed number
 * goes to the owner as a command, and text that cannot be parsed is replaced by the model's value.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Sockets
{
    using System.Globalization;
    using Genome.AnimEditor.Commands;
    using Genome.DataModel.CommonGraph.Sockets;
    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;
    using GraphLibrary.MVVM.ViewModels.Sockets;
    using BelraLor.Helpers;

    [DataModelType(typeof(FloatInputSocket))]
    public sealed class FloatInputSocketViewModel : InputSocketViewModel
	{
        /// <summary>
        /// Holds raw text, so input that is not a valid number can sit here until the next commit.
        /// </summary>
        string defaultValue;

        public FloatInputSocketViewModel(FloatInputSocket socketModel, GraphItemViewModel owner)
			: base(socketModel, owner)
		{
		}

        private FloatInputSocket SocketModel
        {
            get { return (FloatInputSocket)base.SocketModel; }
        }

        public string DefaultValue
        {
            get { return this.defaultValue; }
            set
            {
                if (this.defaultValue != value)
                {
                    this.defaultValue = value;
                    OnPropertyChanged("DefaultValue");
                }
            }
        }

        public override void SyncToModel()
        {
            base.SyncToModel();
            this.DefaultValue = this.SocketModel.DefaultValue.ToString(GlobalizationHelper.NumberFormatInfo);
        }

        public override void CommitChanges()
        {
            this.CommitNewDefaultValue();
            base.CommitChanges();

        }

        private void CommitNewDefaultValue()
        {
            float newValue;
            // NumberStyles.Any and the shared GlobalizationHelper format are used for both parsing
            // and formatting, so text produced by SyncToModel parses back to the same float.
            if (float.TryParse(this.DefaultValue, NumberStyles.Any, GlobalizationHelper.NumberFormatInfo, out newValue))
            {
                // Parsed text equal to the model's value, for example the unedited text of the
                // model's own value, produces no command.
                if (!newValue.Equals(this.SocketModel.DefaultValue))
                {
                    Owner.CommitSocketChanges(
                        this,
                        new ChangeFloatInputSocketDefaultValueCommand(this.SocketModel, newValue));
                }
            }
            else
            {
                // Unparseable text such as "abc" is discarded: the field shows the model's value
                // again and nothing is committed.
                this.DefaultValue = this.SocketModel.DefaultValue.ToString(GlobalizationHelper.NumberFormatInfo);
            }
        }
	}
}
