/*
 * Makes a selection change undoable: it keeps the GUIDs of the entities in the old and new
 * selections. Undo and Redo clear the current selection, then select whichever of those GUIDs the
 * entity registry still resolves.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace AlnoTix
{
	public class SelectOperation : IOperation
	{
		private List<Guid> m_ObjectsOld;
		private List<Guid> m_ObjectsNew;

		public SelectOperation( SelectionSet oldSelection, SelectionSet newSelection )
		{
			m_ObjectsOld = new List<Guid>();
			m_ObjectsNew = new List<Guid>();

			// Selected items that are not an Entity are dropped, so they are never restored.
			foreach( ISelectable s in oldSelection )
			{
				Entity entity = s as Entity;
				if( entity != null )
				{
					m_ObjectsOld.Add( entity.GUID );
				}
			}

			foreach( ISelectable s in newSelection )
			{
				Entity entity = s as Entity;
				if( entity != null )
				{
					m_ObjectsNew.Add( entity.GUID );
				}
			}
		}

		public override void Undo()
		{
			SelectionManager selection = SelectionManager.Instance;
			// Undo and Redo both clear the selection first, so the new selection starts from
			// empty.
			selection.DeselectAll( this, true );

			List<ISelectable> objs = new List<ISelectable>();
			EntityRegistry registry = EntityRegistry.Instance;

			Entity entity = null;
			for( int i = 0; i < m_ObjectsOld.Count; ++i )
			{
				entity = registry.GetObject( m_ObjectsOld[i] );

				// A GUID that no longer resolves is skipped, so the restored selection can be
				// smaller than the recorded one.
				if( entity != null )
					objs.Add( entity );
			}

			selection.Select( objs, true );
		}

		public override void Redo()
		{
			SelectionManager selection = SelectionManager.Instance;
			selection.DeselectAll( this, true );

			List<ISelectable> objs = new List<ISelectable>();
			EntityRegistry registry = EntityRegistry.Instance;

			Entity entity = null;
			for( int i = 0; i < m_ObjectsNew.Count; ++i )
			{
				entity = registry.GetObject( m_ObjectsNew[i] );

				if( entity != null )
					objs.Add( entity );
			}

			selection.Select( objs, true );
		}

		public override void Finish()
		{
		}

		public override string Identifier
		{
			get { return "Select object(s)"; }
		}
	}
}
