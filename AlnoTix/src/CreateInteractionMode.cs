/*
 * Places new copies of objects in the scene from a mouse click or a drag-and-drop, wrapping each
 * placement in one undoable command. A select-button click while something is selected picks a
 * random entity from the current selection and creates another entity with its GUID where a ray
 * through the cursor hits selectable geometry or terrain. A drop does the same with a GUID carried
 * as drag text. Each creation starts a command, records the selection and an entity-new operation,
 * creates the entity, applies the random rotation and scale options, and stops the command.
 * Holding Shift+Ctrl sets a flag passed to the registry's create call, while other keys and clicks
 * with nothing selected go to the select mode or the base look mode.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using BelraLor;

namespace AlnoTix
{
	/// <summary>
	/// Derives from the look mode so camera handling still works; creation only takes over
	/// mouse-down while a selection exists.
	/// </summary>
	public class CreateInteractionMode : LookInteractionMode
	{
		/// <summary>
		/// Options start with random rotation and scale off, a scale range of 1 to 1, and
		/// ForceCreate off. The icon is read from the embedded resource set "AlnoTix.Icons" under
		/// the key "Create" and cast to Bitmap.
		/// </summary>
		public CreateInteractionMode(ICursor cursor, object senderToListenTo) : base(senderToListenTo)
		{
			m_Options					= new CreateOptions();
			name						= "Create";

			m_Options.RandomRotation	= false;
			m_Options.RandomScale		= false;
			m_Options.RandomScaleMin	= 1.0f;
			m_Options.RandomScaleMax	= 1.0f;
			m_Options.ForceCreate		= false;

			Assembly assembly		= Assembly.GetExecutingAssembly();
			ResourceManager manager	= new ResourceManager("AlnoTix.Icons", assembly);
			m_Icon					= (Bitmap)manager.GetObject("Create");

			// Shared generator used only to choose which selected object to copy; ApplyOptions
			// makes its own generators.
			m_RandomNmbrGenerator	= new Random();
			m_GlobalCreateKeysPressed	= false;
		}

		public override string Name
		{
			get { return name; }
		}

		public override object Options
		{
			get { return m_Options; }
		}

		public override string ToolTip
		{
			get { return "Place a new object (right click for options)"; }
		}

		public override bool Activate()
		{
			return base.Activate();
		}

		public override bool Deactivate()
		{
			return base.Deactivate();
		}


		public override void MouseDown(object sender, MouseEventArgs e)
		{
			// With an empty selection there is nothing to copy, so the click falls through to the
			// look mode.
			if( SelectionManager.Instance.HasSelectedObjects )
			{
				if( e.Button == ControlScheme.SelectButton )
				{
					// Bepaal de positie waar het object waar het object moet komen
					Ray ray					= Camera.WindowPointToRay(e.X,e.Y);
					// The pick mask ORs the default select mode's selection filter with its
					// terrain type, so a click can land on selectable objects or on terrain.
					InteractionModeService	service	= (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService)) : null;
					SelectInteractionMode	imselect	= service.GetDefaultInteractionMode() as SelectInteractionMode;
					PickResult				pickresult	= RayCaster.Pick( ray, true, imselect.SelectionOptions.GetSelections() | imselect.SelectionOptions.GetTerrainType() );
					if( pickresult.Hit )
					{
						// Next(Count) returns 0 to Count-1; with 3 selected objects it yields 0, 1
						// or 2, so successive clicks can copy different members of the selection.
						Entity o					= SelectionManager.Instance.CurrentSelection[ m_RandomNmbrGenerator.Next(SelectionManager.Instance.CurrentSelection.Count) ] as Entity;
						if(o != null)
						{
							// Entities with a non-empty LevelName or marked Global are skipped
							// without starting a command.
							if( o.LevelName == string.Empty && !o.Global )
							{
								// Klaar de command in die we moeten gaan uitvoeren
								CommandService		commandservice	= (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService)) : null;
								CreateCommand 		command			= new CreateCommand();

								// The command must be started before operations are added to it;
								// StopCommand below closes it even when creation returns null.
								commandservice.StartCommand(command);

								// Leg eerst de selectie vast zodat we die kunnen terugzetten bij 'undo'
								SelectOperation selectop			= new SelectOperation(SelectionManager.Instance.CurrentSelection, SelectionManager.Instance.CurrentSelection);
								commandservice.AddOperationToCurrentCommand(selectop);
              
								// Maak een nieuwe entity-operation (save state)
								EntityNewOperation newentityop	= new EntityNewOperation();
								commandservice.AddOperationToCurrentCommand(newentityop);

								// Maak het nieuwe object mét behulp van de opties
								Guid GUID							= o.GUID;
								// The last argument is true only while Shift+Ctrl is held, as
								// tracked by KeyDown and KeyUp.
								Entity newEntity					= EntityRegistry.Instance.CreateObjectAt( GUID, pickresult.Position, true, m_GlobalCreateKeysPressed );

								if(newEntity != null)
								{
									ApplyOptions(pickresult,newEntity);

									// The operation gets its entity only after the options are
									// applied, so its saved state includes the final rotation and
									// scale.
									newentityop.SetEntity(newEntity);

									// Pas de naam van de command aan (kan pas als het object er is)
									command.Identifier = "Create object (" + newEntity + ")";
								}

								commandservice.StopCommand();
							}
						}
					}
					else if( m_Options.ForceCreate )
					{
						Entity o					= SelectionManager.Instance.CurrentSelection[ m_RandomNmbrGenerator.Next(SelectionManager.Instance.CurrentSelection.Count) ] as Entity;
						if(o != null )
						{
							if( o.LevelName == string.Empty && !o.Global )
							{
								// Klaar de command in die we moeten gaan uitvoeren
								CommandService		commandservice	= (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService)) : null;
								CreateCommand 		command			= new CreateCommand();

								commandservice.StartCommand(command);

								// Leg eerst de selectie vast zodat we die kunnen terugzetten bij 'undo'
								SelectOperation selectop			= new SelectOperation(SelectionManager.Instance.CurrentSelection, SelectionManager.Instance.CurrentSelection);
								commandservice.AddOperationToCurrentCommand(selectop);
              
								// Maak een nieuwe entity-operation (save state)
								EntityNewOperation newentityop	= new EntityNewOperation();
								commandservice.AddOperationToCurrentCommand(newentityop);

								// Maak het nieuwe object mét behulp van de opties
								Guid GUID							= o.GUID;
								Entity newEntity					=  EntityRegistry.Instance.CreateObjectAt( GUID, new Vector3( 0, 0, 0), true, m_GlobalCreateKeysPressed );

								if(newEntity != null)
								{
									ApplyOptions(pickresult,newEntity);

									newentityop.SetEntity(newEntity);

									// Pas de naam van de command aan (kan pas als het object er is)
									command.Identifier = "Create object (" + newEntity + ")";
								}

								commandservice.StopCommand();
							}
						}
					}
				}
			}
			else
			{
				base.MouseDown (sender, e);
			}
		}

		/// <summary>
		/// Drops work without a selection: the GUID comes from the drag data, and no LevelName or
		/// Global check is made.
		/// </summary>
		public override void DragDrop(object sender, DragEventArgs e)
		{
			// The drag payload must be text holding a GUID; text that is not one is ignored.
			if(e.Data.GetDataPresent(DataFormats.Text))
			{
				Control control = sender as Control;
				if(control != null)
				{
                    string text = (string) e.Data.GetData(DataFormats.StringFormat);
                    Guid GUID;
                    try { GUID = new Guid(text); } catch (FormatException) { return; }

					// Bepaal de positie waar het object waar het object moet komen
					Point p			= new Point(e.X,e.Y);
					// Drag coordinates are in screen space, so they are converted to the control's
					// client space before building the ray.
					Point mousepos	= control.PointToClient(p);
					Ray ray			= Camera.WindowPointToRay(mousepos.X,mousepos.Y);
					InteractionModeService	service	= (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService)) : null;
					SelectInteractionMode	imselect	= service.GetDefaultInteractionMode() as SelectInteractionMode;
					PickResult		pickresult		= RayCaster.Pick( ray, true, imselect.SelectionOptions.GetSelections() | imselect.SelectionOptions.GetTerrainType() );
					// A drop that misses everything creates nothing; ForceCreate is not consulted
					// here.
					if(pickresult.Hit)
					{
						// Klaar de command in die we moeten gaan uitvoeren
						CommandService		commandservice	= (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService)) : null;
						CreateCommand 		command			= new CreateCommand();

						commandservice.StartCommand(command);

						// Leg eerst de selectie vast zodat we die kunnen terugzetten bij 'undo'
						SelectOperation selectop			= new SelectOperation(SelectionManager.Instance.CurrentSelection, SelectionManager.Instance.CurrentSelection);
						commandservice.AddOperationToCurrentCommand(selectop);
              
						// Maak een nieuwe entity-operation (save state)
						EntityNewOperation newentityop	= new EntityNewOperation();
						commandservice.AddOperationToCurrentCommand(newentityop);

						Entity newEntity				= EntityRegistry.Instance.CreateObjectAt( GUID, pickresult.Position, true, m_GlobalCreateKeysPressed );
						if(newEntity != null)
						{
							ApplyOptions(pickresult, newEntity);

							newentityop.SetEntity(newEntity);

							// Pas de naam van de command aan (kan pas als het object er is)
							command.Identifier = "Create object (" + newEntity + ")";
						}

						commandservice.StopCommand();
					}
				}
			}
		}

		/// <summary>
		/// Shift and Ctrl held together set the global flag and are not forwarded; every other key
		/// goes to the default select mode so its shortcuts keep working in this mode.
		/// </summary>
		public override void KeyDown(object sender, KeyEventArgs e)
		{
			if(e.Shift && e.Control)
			{
				m_GlobalCreateKeysPressed = true;
			}
			else
			{
				InteractionModeService	service		= (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService)) : null;
				SelectInteractionMode	imselect	= service.GetDefaultInteractionMode() as SelectInteractionMode;
				imselect.KeyDown(sender,e);
			}
		}

		/// <summary>
		/// Releasing a key while either modifier is no longer held clears the flag; only key-ups
		/// with both still held are forwarded to the select mode.
		/// </summary>
		public override void KeyUp(object sender, KeyEventArgs e)
		{
			if(!e.Shift || !e.Control)
				m_GlobalCreateKeysPressed = false;
			else
			{
				InteractionModeService	service		= (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService)) : null;
				SelectInteractionMode	imselect	= service.GetDefaultInteractionMode() as SelectInteractionMode;
				imselect.KeyUp(sender,e);
			}
		}
      
		/// <summary>
		/// Rotation is always overwritten: either a random yaw about Y or a reset to (0,0,0). Scale
		/// is changed only by the random option.
		/// </summary>
		protected void ApplyOptions(PickResult pickresult, Entity newEntity)
		{
			Random nmbrGenerator = null;
			
			if(m_Options.RandomRotation)
			{
				nmbrGenerator = new Random();
				// NextDouble is in [0,1), so the yaw lies in [0,360) degrees; a draw of 0.25 gives
				// 90.
				float f = (float)(180.0*2.0*nmbrGenerator.NextDouble()); 
				Vector3 rotation= new Vector3(0,f,0);
				if (newEntity != null)
					newEntity.Rotation=rotation; 
			}
			else
			{
				if(newEntity != null)
				{
					Vector3 rotation= new Vector3(0,0,0);
					newEntity.Rotation=rotation; 
				}
			}

			// Scale is left alone unless the maximum is strictly above the minimum, so the default
			// 1 to 1 range never changes it.
			if (m_Options.RandomScale && m_Options.RandomScaleMax > m_Options.RandomScaleMin)
			{
				nmbrGenerator = new Random();
				// Linear pick in [min,max): with min 0.5, max 1.5 and a draw of 0.3, the scale is
				// 0.5 + 1.0 × 0.3 = 0.8.
				float f = (float)(m_Options.RandomScaleMin+((m_Options.RandomScaleMax - m_Options.RandomScaleMin)*nmbrGenerator.NextDouble())); 
				if (newEntity != null)
					newEntity.Scale = f;
			}

			return;
		}


		private CreateOptions m_Options;
		private string name;
		private Random m_RandomNmbrGenerator;
		/// <summary>
		/// True while Shift+Ctrl is down; set by KeyDown, cleared by KeyUp, read when creating
		/// entities.
		/// </summary>
		private bool m_GlobalCreateKeysPressed = false;
	}
}
