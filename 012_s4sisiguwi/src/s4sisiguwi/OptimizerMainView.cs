/*
 * Container view: SetContent casts the given object to Control and adds it as a child, and
 * GetControl returns this view so it can be placed in a host.
 */
using System.Windows.Forms;
using s4sisigui;

namespace s4sisiguwi
{
	public partial class OptimizerMainView : UserControl, IOptimizerMainView
	{
		private Control cachedChild = null;
		
		public OptimizerMainView()
		{
			InitializeComponent();
		}
		
		public void SetContent( object viewObject )
		{
			cachedChild = ( Control )viewObject;
			Controls.Add( cachedChild );
		}
		
		public object GetControl()
		{
			return this;
		}
	}
}
