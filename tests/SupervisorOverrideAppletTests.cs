/*
 * Drives SupervisorOverrideApplet through the stub framework. Open builds a two-user store, signs
 * in the given user and starts the applet with access ID 7. When a button is given, it answers the
 * first queued message box with that button. Each fact then checks the commands queued on the
 * applet's Page and its closing flags.
 */
using System.Linq;
using Welririx.Core.AccessControl;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.UI.Controls;
using Xunit;
using static Welririx.UI.Web.UI.Controls.CmdShowMessageBox.MessageBoxButton;

public class SupervisorOverrideAppletTests
{
	static SupervisorOverrideApplet Open(string p_sUser, CmdShowMessageBox.MessageBoxButton? p_button = null)
	{
		AccessProvider store = new AccessProvider();
		// "clerk" holds only access 3, while "boss" holds 3 and 7. With 7 as the required access
		// ID, boss may override and clerk may not.
		store.AddUser("clerk", "pw", 3);
		store.AddUser("boss", "secret", 3, 7);
		ServerApplication.NewUserComponent(store, out IAccessUser current);
		current.UserName = p_sUser;
		current.LoadByID();

		SupervisorOverrideApplet applet = new SupervisorOverrideApplet { Page = new Page(), CurrentUser = current, PagePath = "Res" };
		applet.Start();
		applet.InitView("Void?", "Supervisor Override", 7);
		if (p_button != null)
			((CmdShowMessageBox)applet.Page.Commands[0]).Handler(p_button);
		return applet;
	}

	[Fact]
	public void Prompt_ShowsOneMessageBox()
	{
		CmdShowMessageBox box = (CmdShowMessageBox)Assert.Single(Open("clerk").Page.Commands);
		Assert.Equal("Void?", box.Text);
		Assert.Equal(new[] { OK, Cancel, Override }, box.Buttons);
	}

	[Fact]
	public void Answer_OverrideWithTheAccessAccepts_CancelDeclines()
	{
		// Boss holds access 7, so Override closes the applet accepted and returns his own name.
		SupervisorOverrideApplet applet = Open("boss", Override);
		Assert.True(applet.IsAccepted);
		Assert.Equal("boss", applet.ReturnValues.Single());

		applet = Open("boss", Cancel);
		Assert.True(applet.IsClosed && !applet.IsAccepted);
	}

	[Fact]
	public void SupervisorSignOff_OpensThePageAndChecksNamePasswordAndAccess()
	{
		// Clerk lacks access 7, so Override queues the sign-off window at Commands[1], after the
		// message box at [0].
		SupervisorOverrideApplet applet = Open("clerk", Override);
		CmdOpenModalWindow window = (CmdOpenModalWindow)applet.Page.Commands[1];
		Assert.Equal("Res/SupervisorOverride.aspx 315 135 Perform Override", string.Join(" ", window.Url, window.Width, window.Height, window.Title));

		foreach (string signOff in new[] { "nobody:secret", "boss:wrong", "clerk:pw", "boss:secret" })
		{
			Assert.False(applet.IsClosed);
			// The "frm$" prefix imitates nested ASP.NET control names. The applet still finds the
			// values because it matches by substring.
			applet.Page.PostedValues["frm$ebUserName"] = signOff.Split(':')[0];
			applet.Page.PostedValues["frm$ebPassword"] = signOff.Split(':')[1];
			applet.DefaultFinishRule();
		}
		// Each rejected sign-off adds exactly one validation message, in attempt order. The fourth
		// sign-off, boss:secret, closes the applet accepted and returns the supervisor's name
		// rather than the clerk's.
		Assert.Equal(new[] { "ebUserName Unknown user name.", "ebPassword Wrong password.", "ebUserName This user may not override." },
			applet.Page.Commands.OfType<CmdSetValidationMsg>().Select(msg => msg.ControlID + " " + msg.Message));
		Assert.True(applet.IsAccepted);
		Assert.Equal("boss", applet.ReturnValues.Single());
	}

	[Fact]
	public void Cancel_OnTheSupervisorWindowDeclines()
	{
		SupervisorOverrideApplet applet = Open("clerk", Override);
		applet.DefaultCancelRule();
		Assert.True(applet.IsClosed && !applet.IsAccepted);
	}

	[Fact]
	public void Page_InheritsTheCodeBehindAndHoldsTheControlsTheAppletReads()
	{
		// The path climbs four levels from the test output folder to reach the source tree.
		string aspx = System.IO.File.ReadAllText(System.AppDomain.CurrentDomain.BaseDirectory + "/../../../../src/Domain/Applets/Resources/SupervisorOverride/SupervisorOverride.aspx");
		Assert.Contains("Inherits=\"" + typeof(SupervisorOveride).FullName + "\"", aspx);
		Assert.Contains("ID=\"ebUserName\"", aspx);
		Assert.Contains("ID=\"ebPassword\"", aspx);
	}
}
