/*
 * Binds one field (column) of a stat object definition to the view. Most setters store nothing
 * themselves: they run a command on the document's command stack. SyncToModel later copies Model
 * values into the backing fields and raises PropertyChanged only for those that changed, which is
 * how edits reach the view. Command exceptions are posted to the message service rather than
 * propagated. IsVisible and IsSelected write the model directly. Width also writes the model
 * directly and resyncs, while IsMatching and VisibleIndex stay local to the view model.
 */
using Xceed.Wpf.DataGrid;

using Stats.StatsDataModel.Attributes;
using Stats.StatsDataModel.Stats.Definitions;

using Stats.StatsEditor.Commands;

using AlnoTix;

using BelraLor;

using System;
using System.Linq;
using System.Reflection;
using System.Windows.Media;

using UiLibrary.Commands;
using UiLibrary.Documents;

using Stats.StatsDataModel.Stats.Definitions.Fields;

namespace Stats.StatsEditor.MVVM.ViewModels.Stats.Definitions.Fields
{
	public abstract class StatObjectFieldDefinitionViewModel : AbstractViewModel
	{
		/// <summary>
		/// Source of the command stack used by the setters; the constructor ensures it is not null.
		/// </summary>
		protected readonly Document m_Document;

		public StatObjectFieldDefinition Model { get; }

		#region Public properties


		private ColumnWidth width;
		/// <summary>
		/// Cached width that SyncToModel refreshes from Model.FieldLength.
		/// </summary>
		public ColumnWidth Width
		{
			get => width;
			set
			{
				if (width != value)
				{
					// Convert.ToInt32 rounds halves to even, so a width of 120.5 stores 120 and
					// 121.5 stores 122.
					Model.FieldLength = Convert.ToInt32((double)value);
					SyncToModel();
				}
			}
		}

		private string m_Name;
		public string Name
		{
			get => m_Name;
			set
			{
				// m_Name changes only in SyncToModel, so the new name shows once the model has
				// been resynced; if the command throws, the old name stays.
				if (value != m_Name)
				{
					try
					{
						m_Document?.Commands.Do(new ChangeFieldDefinitionNamePropertyCommand(Model, value));
					}
					catch (Exception e)
					{
						ToolFramework.Instance.MessageService.PostErrorMessage($"[Stats Editor]: Unable to change field name. Detailed message: {e.Message}\nStack trace: {e.StackTrace}");
					}
				}
			}
		}

		private string m_DisplayName;
		public string DisplayName
		{
			get => m_DisplayName;
			set
			{
				if (value != m_DisplayName)
				{
					try
					{
						// The same command type serves DisplayName, ExportName, ExportType,
						// CompilationType and Description, told apart by the name passed with
						// nameof.
						m_Document?.Commands.Do(new ChangeFieldDefinitionStringPropertyCommand(Model, nameof(DisplayName), value));
					}
					catch (Exception e)
					{
						ToolFramework.Instance.MessageService.PostErrorMessage($"[Stats Editor]: Unable to change field Display name. Detailed message: {e.Message}\nStack trace: {e.StackTrace}");
					}
				}
			}
		}

		private string m_ExportName;
		public string ExportName
		{
			get => m_ExportName;
			set
			{
				if (value != m_ExportName)
				{
					try
					{
						m_Document?.Commands.Do(new ChangeFieldDefinitionStringPropertyCommand(Model, nameof(ExportName), value));
					}
					catch (Exception e)
					{
						ToolFramework.Instance.MessageService.PostErrorMessage($"[Stats Editor]: Unable to change field Export name. Detailed message: {e.Message}\nStack trace: {e.StackTrace}");
					}
				}
			}
		}

		private string m_ExportType;
		public string ExportType
		{
			get => m_ExportType;
			set
			{
				if (value != m_ExportType)
				{
					try
					{
						m_Document?.Commands.Do(new ChangeFieldDefinitionStringPropertyCommand(Model, nameof(ExportType), value));
					}
					catch (Exception e)
					{
						ToolFramework.Instance.MessageService.PostErrorMessage($"[Stats Editor]: Unable to change field Export type. Detailed message: {e.Message}\nStack trace: {e.StackTrace}");
					}
				}
			}
		}

		private string m_CompilationType;
		public string CompilationType
		{
			get => m_CompilationType;
			set
			{
				if (value != m_CompilationType)
				{
					try
					{
						m_Document?.Commands.Do(new ChangeFieldDefinitionStringPropertyCommand(Model, nameof(CompilationType), value));
					}
					catch (Exception e)
					{
						ToolFramework.Instance.MessageService.PostErrorMessage($"[Stats Editor]: Unable to change field compilation type. Detailed message: {e.Message}\nStack trace: {e.StackTrace}");
					}
				}
			}
		}

		private string m_Description;
		public string Description
		{
			get => m_Description;
			set
			{
				if (value != m_Description)
				{
					try
					{
						m_Document?.Commands.Do(new ChangeFieldDefinitionStringPropertyCommand(Model, nameof(Description), value));
					}
					catch (Exception e)
					{
						ToolFramework.Instance.MessageService.PostErrorMessage($"[Stats Editor]: Unable to change field Description. Detailed message: {e.Message}\nStack trace: {e.StackTrace}");
					}
				}
			}
		}

		private bool m_IsMatching;

		/// <summary>
		/// View-only state: IsMatching is neither written to the model nor touched by SyncToModel.
		/// </summary>
		public bool IsMatching
		{
			get => m_IsMatching;
			set
			{
				if (value == m_IsMatching) return;

				m_IsMatching = value;
				OnPropertyChanged(nameof(IsMatching));
			}
		}

		/// <summary>
		/// Readonly, so FieldType keeps the value read in the constructor; it is null when the
		/// model type lacks the attribute.
		/// </summary>
		private readonly FieldTypeNameAttribute m_FieldType;
		private int visibleIndex;
		private bool isVisible;

		#endregion

		#region Constructor(s)

		protected StatObjectFieldDefinitionViewModel(Document document, StatObjectFieldDefinition model)
		{
			if (document == null)
				throw new ArgumentNullException(nameof(document));
			if (model == null)
				throw new ArgumentNullException(nameof(model));

			m_Document = document;
			Model = model;
			// With inherit set to false, only an attribute declared on the model's own runtime
			// type is found.
			m_FieldType = model.GetType().GetCustomAttributes(typeof(FieldTypeNameAttribute), false).FirstOrDefault() as FieldTypeNameAttribute;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// The setter stores locally only, raises no change and leaves the model untouched;
		/// SyncToModel overwrites it from Model.VisibleIndex.
		/// </summary>
		public int VisibleIndex
		{
			get => visibleIndex;
			set
			{
				if (value != visibleIndex)
				{
					visibleIndex = value;
				}
			}
		}

		public bool IsVisible
		{
			get => isVisible;
			set
			{
				if (value != isVisible)
				{
					isVisible = value;
					// Written to the model directly, outside the command stack.
					Model.IsVisible = value;
					OnPropertyChanged(nameof(IsVisible));
				}
			}
		}

		private Color? color;
		public Color? Color
		{
			get => color;
			set
			{
				if (value != color)
				{
					try
					{
						CommandStack cs = m_Document?.Commands;
						// The color is stored as Color.ToString text, e.g. "#FFFF0000", or as an
						// empty string for null; SyncToModel parses it back and turns empty into
						// null.
						cs?.Do(new ChangeStatObjectFieldDefinitionColorCommand(Model, value?.ToString() ?? string.Empty));
					}
					catch (Exception e)
					{
						ToolFramework.Instance.MessageService.PostErrorMessage($"[Stats Editor]: Unable to change field color. Detailed message: {e.Message}\nStack trace: {e.StackTrace}");
					}
				}
			}
		}

		private Color? m_FieldColor;

		public Color? FieldColor
		{
			get { return m_FieldColor; }
			set
			{
				if (value != m_FieldColor)
				{
					try
					{
						CommandStack cs = m_Document?.Commands;
						cs?.Do(new ChangeStatObjectFieldDefinitionBackgroundColorCommand(Model, value?.ToString() ?? string.Empty));
					}
					catch (Exception e)
					{
						ToolFramework.Instance.MessageService.PostErrorMessage($"[Stats Editor]: Unable to change field cell color. Detailed message: {e.Message}\nStack trace: {e.StackTrace}");
					}
				}
			}
		}

		public virtual FieldTypeNameAttribute FieldType
		{
			get => m_FieldType;
			set
			{
				if (value != m_FieldType)
				{
					try
					{
						// Dispatched with DoAsync and not awaited, naming the field by its owner
						// and current name; only exceptions thrown before DoAsync returns reach
						// this catch.
						m_Document.Commands.DoAsync(new ChangeFieldDefinitionTypeCommand(Model.Owner, Model.Name, value));
					}
					catch (Exception e)
					{
						ToolFramework.Instance.MessageService.PostErrorMessage($"[Stats Editor] Cannot change stat object field's type.\nReason: {e.Message}\nStackTrace:{e.StackTrace}");
					}
				}
			}
		}

		private StatObjectFieldDefinition.ESortOrder sortOrder;
		/// <summary>
		/// Enum cast by numeric value from the model's ESortOrder to the grid's SortDirection.
		/// </summary>
		public SortDirection SortOrder => (SortDirection)sortOrder;

		public bool IsSelected 
		{ 
			// No cache: reads and writes go straight to the model.
			get => Model.IsSelected; 
			set 
			{ 
				if (IsSelected != value)
				{
					Model.IsSelected = value;
					OnPropertyChanged(nameof(IsSelected));
				}
			} 
		}

		/// <summary>
		/// Must run after the model changes, for example after a command from a setter, for the
		/// view to see the change; each member is compared, copied and announced independently.
		/// </summary>
		public virtual void SyncToModel()
		{
			if (m_Name != Model.Name)
			{
				m_Name = Model.Name;
				OnPropertyChanged(nameof(Name));
			}

			if (m_Description != Model.Description)
			{
				m_Description = Model.Description;
				OnPropertyChanged(nameof(Description));
			}

			if (m_DisplayName != Model.DisplayName)
			{
				m_DisplayName = Model.DisplayName;
				OnPropertyChanged(nameof(DisplayName));
			}

			if (m_ExportName != Model.ExportName)
			{
				m_ExportName = Model.ExportName;
				OnPropertyChanged(nameof(ExportName));
			}

			if (m_ExportType != Model.ExportType)
			{
				m_ExportType = Model.ExportType;
				OnPropertyChanged(nameof(ExportType));
			}

			if (m_CompilationType != Model.CompilationType)
			{
				m_CompilationType = Model.CompilationType;
				OnPropertyChanged(nameof(CompilationType));
			}

			if (visibleIndex != Model.VisibleIndex)
			{
				visibleIndex = Model.VisibleIndex;
				OnPropertyChanged(nameof(VisibleIndex));
			}

			if (isVisible != Model.IsVisible)
			{
				isVisible = Model.IsVisible;
				OnPropertyChanged(nameof(IsVisible));
			}

			Color? newColor;
			if (string.IsNullOrEmpty(Model.Color))
			{
				newColor = null;
			}
			else
			{
				// ColorConverter accepts named or hex colors; text it cannot parse throws, ending
				// the sync at this point.
				newColor = (Color)ColorConverter.ConvertFromString(Model.Color);
			}
			
			if (color != newColor)
			{
				color = newColor;
				OnPropertyChanged(nameof(Color));
			}

			Color? newFieldColor;
			if (string.IsNullOrEmpty(Model.FieldColor))
			{
				newFieldColor = null;
			}
			else
			{
				newFieldColor = (Color) ColorConverter.ConvertFromString((Model.FieldColor ?? string.Empty));
			}

			if (m_FieldColor != newFieldColor)
			{
				m_FieldColor = newFieldColor;
				OnPropertyChanged(nameof(FieldColor));
			}

			// A ColumnWidth is built from FieldLength each time and compared with the cached one,
			// so unchanged lengths raise nothing.
			ColumnWidth newWidth = new ColumnWidth(Model.FieldLength);
			if (Width != newWidth)
			{
				width = newWidth;
				OnPropertyChanged(nameof(Width));
			}

			if (sortOrder != Model.SortOrder)
			{
				sortOrder = Model.SortOrder;
				OnPropertyChanged(nameof(SortOrder));
			}
		}

		#endregion
	}
}
