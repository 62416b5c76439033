/*
 * Opens a previewer window each time the content browser opens an effect resource, then keeps
 * every open window updated, refreshed and enabled in step with the host. Start subscribes to the
 * content browser, the resource manager's reload event and the tick service, and DeInit undoes
 * those subscriptions and closes the windows. The forms list is the shared registry that Update,
 * the UI toggles, reload refresh and mouse-wheel forwarding all walk over. A window joins the list
 * when it opens and leaves it when it closes, unless its owner is closing it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using QuaroDex.EngineLayer.EffectPreviewerPlugin.Documents;
using DortaLor;
using AlnoTix;
using UiLibrary;
using EventArgs = System.EventArgs;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin
{
	public class EffectPreviewerPlugin : IPlugin, IUpdateable
	{
		/// <summary>
		/// Forms enter this list in ContentBrowserOnEffectResourceOpening and leave it in
		/// PreviewerFormOnFormClosing or DeInit.
		/// </summary>
		private readonly List<EffectResourcePreviewerForm> forms = new List<EffectResourcePreviewerForm>();

		private bool isInitialized;

		public override bool Init()
		{
			return true;
		}

		public override bool Start()
		{
			// If a service is missing, Start returns false partway and isInitialized stays false.
			// Any subscriptions made before that point stay attached, so a later Start subscribes
			// them again.
			if ( !isInitialized )
			{
				PanelService panelService = MacrosHelper.GetService<PanelService>();
				if ( panelService != null )
				{
					ContentBrowser contentBrowser = panelService.GetPanel<ContentBrowser>();
					if ( contentBrowser != null )
					{
						contentBrowser.EffectResourceOpening += ContentBrowserOnEffectResourceOpening;
					}
					else
					{
						return false;
					}
				}
				else
				{
					return false;
				}

				ResourceManager.Instance.EffectReloaded += ResourceManagerOnEffectReloaded;

				TickService tickService = MacrosHelper.GetService<TickService>();
				if ( tickService != null )
				{
					tickService.AddUpdateableObject( this );
				}
				else
				{
					return false;
				}
			}

			// The assignment itself yields true, so Start reports success and marks the plugin
			// initialized in one step.
			return isInitialized = true;
		}

		public override bool Stop()
		{
			DeInit();
			// Stop reports success only if DeInit cleared the flag, which happens only when both
			// services were found.
			return !isInitialized;
		}

		public override void OnGameExits( object sender, EventArgs e )
		{
			DeInit();
		}

		public override void EnableUI()
		{
			forms.ForEach( f => { f.Enabled = true; } );
		}

		public override void DisableUI()
		{
			forms.ForEach( f => { f.Enabled = false; } );
		}

		public void MouseWheelHandler( Point screenPoint, int delta )
		{
			forms.ForEach( form =>
			{
				if ( form != null )
				{
					form.MouseWheelHandler( screenPoint, delta );
				}
			} );
		}

		public void Update( double currentTime, float deltaTime )
		{
			forms.ForEach( f => { f.Update( currentTime, deltaTime ); } );
		}

		private void DeInit()
		{
			if ( isInitialized )
			{
				bool deInitialized = false;

				TickService tickService = MacrosHelper.GetService<TickService>();
				if ( tickService != null )
				{
					tickService.RemoveUpdateableObject( this );
				}
				else
				{
					// Set whenever a service is missing; in that case isInitialized stays true
					// after teardown.
					deInitialized = true;
				}

				ResourceManager.Instance.EffectReloaded -= ResourceManagerOnEffectReloaded;

				PanelService panelService = MacrosHelper.GetService<PanelService>();
				if ( panelService != null )
				{
					ContentBrowser contentBrowser = panelService.GetPanel<ContentBrowser>();
					if ( contentBrowser != null )
					{
						contentBrowser.EffectResourceOpening -= ContentBrowserOnEffectResourceOpening;
					}
					else
					{
						deInitialized = true;
					}
				}
				else
				{
					deInitialized = true;
				}

				forms.ForEach( f =>
				{
					// The handler is detached before Close because it would otherwise remove the
					// form from forms while ForEach is iterating that list, which List.ForEach
					// rejects with an exception.
					f.FormClosing -= PreviewerFormOnFormClosing;
					f.Close();
					if ( !f.IsDisposed )
					{
						f.Dispose();
					}
				} );
				forms.Clear();

				if ( !deInitialized )
				{
					isInitialized = false;
				}
			}
		}

		private void ResourceManagerOnEffectReloaded( object sender, EventArgs e )
		{
			forms.ForEach( f => { f.RefreshEffectParameters(); } );
		}

		private void ContentBrowserOnEffectResourceOpening( object sender, EffectResourceOpeningEventArgs e )
		{
			try
			{
				EffectResourcePreviewerForm form = new EffectResourcePreviewerForm( e.EffectResource ) {Size = new Size( 1280, 720 )};
				form.FormClosing += PreviewerFormOnFormClosing;
				// Wheel input on any one form is converted to screen coordinates and forwarded to
				// every open form through MouseWheelHandler.
				form.MouseWheel += ( o, args ) => { MouseWheelHandler( form.PointToScreen( args.Location ), args.Delta ); };
				forms.Add( form );
				form.Show();
				form.BringToFront();
			}
			catch ( Exception exception )
			{
				// A failure while building or showing the window becomes an error message with its
				// stack trace. It is silently dropped when there is no message service.
				IMessageService messageService = MacrosHelper.GetMessageService();
				if ( messageService != null )
				{
					messageService.PostErrorMessage( exception.Message + "\nStack trace:\n" + exception.StackTrace );
				}
			}
		}

		private void PreviewerFormOnFormClosing( object sender, System.Windows.Forms.FormClosingEventArgs formClosingEventArgs )
		{
			// Closings caused by the owner are ignored here, and cancelled closes keep the form
			// registered.
			if ( formClosingEventArgs.CloseReason != System.Windows.Forms.CloseReason.FormOwnerClosing )
			{
				EffectResourcePreviewerForm form = sender as EffectResourcePreviewerForm;
				if ( !formClosingEventArgs.Cancel )
				{
					forms.Remove( form );
					if ( form != null && !form.IsDisposed )
					{
						form.Dispose();
					}
				}
			}
		}

		public override void FindResourceReferences( IResource resource, ref List<IReference> out_Feedback )
		{
			EffectResource effectResource = resource as EffectResource;
			if ( effectResource != null )
			{
				// Only EffectInstanceDocument entries count. One PluginReference is added per such
				// document that shows the searched resource.
				IEnumerable<EffectInstanceDocument> effectInstanceDocuments = from document in EffectPreviewerDocumentManager.Instance.Documents
				                                                              where (document as EffectInstanceDocument)?.EffectResourceInstance == effectResource
				                                                              select document as EffectInstanceDocument;

				foreach ( EffectInstanceDocument s in effectInstanceDocuments )
				{
					// Each match adds one reference to this plugin, so three matching documents
					// yield three entries.
					out_Feedback.Add( new PluginReference( this ) );
				}
			}
		}
	}
}
