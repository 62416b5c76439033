/*
 * Sets starting display state, with triggers hidden and shadow proxies shown, and makes each newly
 * built object the shared PreAndPostRenderPlugin.Instance.
 */
using DortaLor;
using AlnoTix;

namespace EoCPlugin
{
	public class EoCPreAndPostRenderPlugin :PreAndPostRenderPlugin
	{
		private int m_PreRenderCount;
		private bool m_TriggersVisible;
		private bool m_ShadowProxiesVisible;

		public EoCPreAndPostRenderPlugin()
		{
			m_PreRenderCount = 0;
			m_TriggersVisible = false;
			m_ShadowProxiesVisible = true;

			// Sign us as the pre-and-post render plugin
			PreAndPostRenderPlugin.Instance = this;		
		}
	}
}
