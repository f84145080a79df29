// The start: does the host's part for the applet.
using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.UI.Controls;

/// <summary>
/// Runs the applet at a console in place of the web host. Usage: args[0] is the access ID handed to
/// InitView, args[1] is the prompt text, and each later argument is a user "name:password:ids". The
/// user in args[2] is also the one who is signed in.
/// </summary>
static class Program
{
	static void Main(string[] args)
	{
		AccessProvider store = new AccessProvider();
		// Ids may span further colon parts and commas. For example, "boss:secret:3,7" becomes
		// AddUser("boss", "secret", 3, 7).
		foreach (string[] user in args.Skip(2).Select(arg => arg.Split(':')))
			store.AddUser(user[0], user[1], user.Skip(2).SelectMany(ids => ids.Split(',')).Select(int.Parse).ToArray());
		ServerApplication.NewUserComponent(store, out IAccessUser current);
		current.UserName = args[2].Split(':')[0];
		current.LoadByID();

		SupervisorOverrideApplet applet = new SupervisorOverrideApplet { Page = new Page(), CurrentUser = current, PagePath = "Applets/Resources/SupervisorOverride" };
		Result rslt = applet.Start();
		// With +=, a failure from Start is kept even if InitView succeeds.
		rslt += applet.InitView(args[1], "Supervisor Override", int.Parse(args[0]));

		while (true)
		{
			if (!rslt.IsSuccess)
				Console.WriteLine("failure: " + rslt.Message);
			foreach (object command in applet.Page.Commands)
				if (command is CmdShowMessageBox shown)
					Console.WriteLine(shown.Text + " [" + string.Join(" ", shown.Buttons) + "]");
				else if (command is CmdOpenModalWindow window)
					Console.WriteLine(string.Join(" ", window.Url, window.Width + "x" + window.Height, window.Title));
				else if (command is CmdSetValidationMsg msg)
					Console.WriteLine(msg.ControlID + ": " + msg.Message);
			// Only a message box that is the last queued command takes a button answer. Any other
			// state falls through to the sign-off form. The command is read before Clear, and
			// Clear ensures each command prints once.
			CmdShowMessageBox box = applet.Page.Commands.LastOrDefault() as CmdShowMessageBox;
			applet.Page.Commands.Clear();
			if (applet.IsClosed)
				break;

			if (box != null)
				rslt = box.Handler(Ask("button"));
			else
			{
				// The keys carry no prefix. GetControlValueContaining matches by substring, so the
				// bare IDs are still found.
				applet.Page.PostedValues["ebUserName"] = Ask("user name");
				applet.Page.PostedValues["ebPassword"] = Ask("password");
				rslt = Ask("OK or Cancel").ToUpper() == "OK" ? applet.DefaultFinishRule() : applet.DefaultCancelRule();
			}
		}
		Console.WriteLine(applet.IsAccepted ? "accepted: " + applet.ReturnValues[0] : "declined");
	}

	static string Ask(string p_sPrompt)
	{
		Console.Write(p_sPrompt + ": ");
		string line = Console.ReadLine();
		// At end of input, the process exits with code 1 so that the loop cannot spin on null.
		if (line == null)
			Environment.Exit(1);
		return line.Trim();
	}
}
