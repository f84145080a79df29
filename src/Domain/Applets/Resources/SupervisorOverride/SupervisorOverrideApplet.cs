/*
 * Asks whether to perform a supervisor override and returns the name of a user allowed to do it.
 * The three-argument InitView stores the access ID, title and prompt in applet state. It then
 * opens a message box with OK, Cancel and Override buttons. OnReturnFromPromptOverride handles the
 * button choice: if the current user holds the access ID, the applet closes with that user's name;
 * otherwise a login window on SupervisorOverride.aspx opens. DefaultFinishRule checks the
 * credentials entered in that window.
 */
using System;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.Docking;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.State;
using Welririx.UI.Web.UI.Controls;

namespace Welririx.Resources
{
	/// <summary>
	/// The code-behind class for the applet SupervisorOverrideApplet.
	/// </summary>
    public class SupervisorOverrideApplet : ChildVisualApplet
    {
		#region  ----------  Constants and enums  ----------

        const string m_PAGE_OverridePage = "SupervisorOverride.aspx";
        const int m_WIDTH = 315;
        const int m_HEIGHT = 135;
        /// <summary>
        /// Partial names: DefaultFinishRule reads the values of the controls whose IDs contain
        /// these strings.
        /// </summary>
        const string m_CTRL_Username = "ebUserName";
        const string m_CTRL_Password = "ebPassword";
        /// <summary>
        /// Message IDs for GetLocalizedMessage, which returns the ID itself when no string table is
        /// available.
        /// </summary>
        const string m_ERR_INVALIDUSER = "INVALIDUSER";
        const string m_ERR_INVALIDPASSWORD = "INVALIDPASSWORD";
        const string m_ERR_NOOVERRIDEACCESS = "NOOVERRIDEACCESS";

        // Use this structure for the result codes in this applet:
        public struct ResultCodesApplet
		{
			public const long NULLComponent = 0L;
		}

		#endregion


        protected override string PageUrl
        {
            // Opened by OnReturnFromPromptOverride as the modal login window, sized by m_WIDTH and
            // m_HEIGHT.
            get { return PagePath + @"/" + m_PAGE_OverridePage; }
        }

		#region  ----------  Private/Protected Properties  ----------

        protected int OverrideAccessID
        {
            // The cast to int expects a stored int, which the three-argument InitView saves.
            get { return (int)GetStateValue("OverrideAccessID"); }
            set { SaveStateValue("OverrideAccessID", value); }
        }

        protected string WindowTitle
        {
            get { return (string)GetStateValue("WindowTitle"); }
            set { SaveStateValue("WindowTitle", value); }
        }

        protected string PromptText
        {
            get { return (string)GetStateValue("PromptText"); }
            set { SaveStateValue("PromptText", value); }
        }

		#endregion


        #region  ----------  Protected and Private Methods  ----------

        /// <summary>
        /// Supplies the fallback title and prompt used when InitView is called without arguments.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result rslt = Result.Success;

            WindowTitle = "Supervisor Override";
            PromptText = "Perform Override?";

            // You should always call the base class implementation if overridden!
            rslt += base.SetDefaultValues();

            return rslt;
        }

        /// <summary>
        /// Removes the three state keys this applet adds, after the base cleanup.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            ClearStateValue("OverrideAccessID");
            ClearStateValue("PromptText");
            ClearStateValue("WindowTitle");
        }

        public Result InitView(string p_promptText, string p_sWindowTitle, int p_iAccessID)
        {
            Result rslt = Result.Success;

            // These are stored before InitView() runs, because it reads PromptText and the prompt
            // callback reads OverrideAccessID.
            OverrideAccessID = p_iAccessID;
            WindowTitle = p_sWindowTitle;
            PromptText = p_promptText;

            rslt += InitView();

            return rslt;
        }

        public override Result InitView()
        {
            Result rslt = Result.Success;

            CmdShowMessageBox.MessageBoxButton[] buttons = {
                CmdShowMessageBox.MessageBoxButton.OK,
                CmdShowMessageBox.MessageBoxButton.Cancel,
                CmdShowMessageBox.MessageBoxButton.Override};

            // The chosen button comes back in args to OnReturnFromPromptOverride.
            rslt += OpenMessageBox(PromptText, OnReturnFromPromptOverride, buttons);            

            return rslt;
        }

        protected override Result InitialLoad()
        {
            Result rslt = Result.Success;

            rslt += base.InitialLoad();

            return rslt;
        }

        public override Result DefaultFinishRule()
        {
            Result rslt = Result.Success;

            string username = GetControlValueContaining(m_CTRL_Username) as string;
            string password = GetControlValueContaining(m_CTRL_Password) as string;

            IAccessUser user = null;            
            // A fresh user component from the current user's provider is filled by user name and
            // loaded, so the supervisor can differ from the logged-in user.
            rslt += ServerApplication.NewUserComponent(CurrentUser.GetProvider(), out user);
            if (rslt.IsSuccess && user != null)
            {
                user.UserName = username;
                rslt += user.LoadByID();
                // Checks run in order, and the first failure puts its message on a field: unknown
                // user on the user name, wrong password on the password, missing override access
                // on the user name. Only when all three pass does the modal close with success and
                // the supervisor's name.
                if(user.IsLoaded)
                {
                    bool valid = false;
                    rslt += user.ComparePassword(password, out valid);
                    if (valid && rslt.IsSuccess)
                    {
                        if (user.HasAccess(OverrideAccessID))
                            rslt += CloseModalView(false, true, user.UserName);
                        else
                            rslt += Page.AddCommand(new CmdSetValidationMsg(m_CTRL_Username, GetLocalizedMessage(m_ERR_NOOVERRIDEACCESS)));
                    }
                    else
                        rslt += Page.AddCommand(new CmdSetValidationMsg(m_CTRL_Password, GetLocalizedMessage(m_ERR_INVALIDPASSWORD)));
                }
                else
                    rslt += Page.AddCommand(new CmdSetValidationMsg(m_CTRL_Username, GetLocalizedMessage(m_ERR_INVALIDUSER)));
            }
            else
                rslt += new Result(ResultCodesApplet.NULLComponent, "User component is null in DefaultFinishRule().");

            return rslt;
        }

        public Result OnReturnFromPromptOverride(params object[] args)
        {
            Result rslt = Result.Success;

            // Uppercasing makes the match case-insensitive, so "Override" becomes "OVERRIDE" and
            // matches. Any other button, or empty args, closes the applet without success.
            if (args != null && args.Length > 0 && args[0].ToString().ToUpper() == "OVERRIDE")
            {
                // A current user who already holds the access skips the login window.
                if (CurrentUser.HasAccess(OverrideAccessID))
                    rslt += CloseApplet(false, true, CurrentUser.UserName);
                else
                    rslt += OpenModalWindow(this.PageUrl, m_WIDTH, m_HEIGHT, "Perform Override");
            }
            else
                rslt += CloseApplet(false, false);

            return rslt;
        }

        public override Result DefaultCancelRule()
        {
            Result rslt = Result.Success;

            // Cancelling the login window closes it without success and returns no user name.
            rslt += CloseModalView(false, false);

            return rslt;
        }

        string GetLocalizedMessage(string p_sMsgID, params string[] args)
        {
            Result rslt = Result.Success;

            // The message ID is the fallback text. The result from LoadLocalString is collected
            // here but never returned to the caller.
            string sLocalString = p_sMsgID;
            if (ServerApplication.Strings != null)
            {
                if (args != null && args.Length > 0)
                {
                    rslt += ServerApplication.Strings.LoadLocalString(out sLocalString, this, p_sMsgID, args);
                }
                else
                {
                    rslt += ServerApplication.Strings.LoadLocalString(out sLocalString, this, p_sMsgID);
                }
            }

            return sLocalString;
        }

        #endregion
    }
}
