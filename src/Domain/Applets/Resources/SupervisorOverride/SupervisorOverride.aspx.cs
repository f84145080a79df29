using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.Docking;


namespace Welririx.Resources
{
	/// <summary>
	/// Summary description for SupervisorOveride.
	/// </summary>
	public class SupervisorOveride : Welririx.UI.Web.Controls.Page
	{
		///////////////////////////////////////////////////////////////////////////
		// Event Handlers
		///////////////////////////////////////////////////////////////////////////
			
		protected void Page_Load(object sender, System.EventArgs e)
		{
			
		}

	}
}
