// Stand-in for the Welririx framework (its maker's, not to be had): the parts that the applet calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.State;
using Welririx.UI.Web.UI.Controls;

namespace Welririx.Core
{
	/// <summary>
	/// The outcome of a call: a success, or a failure with its message.
	/// </summary>
	public class Result
	{
		public static readonly Result Success = new Result(0L, null) { IsSuccess = true };

		public bool IsSuccess { get; private set; }
		public readonly string Message;

		public Result(long p_lCode, string p_sMessage)
		{
			Message = p_sMessage;
		}

		// The first failure of the two, else success.
		public static Result operator +(Result p_first, Result p_second)
		{
			return p_first.IsSuccess ? p_second : p_first;
		}
	}
}

namespace Welririx.Core.AccessControl
{
	public interface IAccessUser
	{
		string UserName { get; set; }
		bool IsLoaded { get; }
		Result LoadByID();
		Result ComparePassword(string p_sPassword, out bool p_bValid);
		bool HasAccess(int p_iAccessID);
		AccessProvider GetProvider();
	}

	/// <summary>
	/// The user store, in place of the sign-in service.
	/// </summary>
	public class AccessProvider
	{
		internal readonly Dictionary<string, KeyValuePair<string, int[]>> m_users = new Dictionary<string, KeyValuePair<string, int[]>>();

		public void AddUser(string p_sUserName, string p_sPassword, params int[] p_iAccessIDs)
		{
			m_users[p_sUserName] = new KeyValuePair<string, int[]>(p_sPassword, p_iAccessIDs);
		}
	}
}

namespace Welririx.Core.Business
{
	class AccessUser : IAccessUser
	{
		internal AccessProvider m_provider;
		KeyValuePair<string, int[]> m_entry;

		public string UserName { get; set; }
		public bool IsLoaded { get; private set; }

		public Result LoadByID()
		{
			IsLoaded = UserName != null && m_provider.m_users.TryGetValue(UserName, out m_entry);
			return Result.Success;
		}

		public Result ComparePassword(string p_sPassword, out bool p_bValid)
		{
			p_bValid = IsLoaded && m_entry.Key == p_sPassword;
			return Result.Success;
		}

		public bool HasAccess(int p_iAccessID) { return IsLoaded && Array.IndexOf(m_entry.Value, p_iAccessID) >= 0; }

		public AccessProvider GetProvider() { return m_provider; }
	}
}

namespace Welririx.UI.Web
{
	public static class ServerApplication
	{
		public static readonly LocalStrings Strings = new LocalStrings();

		public static Result NewUserComponent(AccessProvider p_provider, out IAccessUser p_user)
		{
			p_user = p_provider == null ? null : new AccessUser { m_provider = p_provider };
			return p_user == null ? new Result(1L, "There is no user store.") : Result.Success;
		}
	}

	public class LocalStrings
	{
		public Result LoadLocalString(out string p_sText, object p_owner, string p_sID, params string[] p_args)
		{
			p_sText = string.Format(new ResourceManager(p_owner.GetType()).GetString(p_sID) ?? p_sID, p_args);
			return Result.Success;
		}
	}
}

namespace Welririx.UI.Web.Controls
{
	/// <summary>
	/// A page: its commands to the client and the values posted back.
	/// </summary>
	public class Page : System.Web.UI.Page
	{
		public readonly List<object> Commands = new List<object>();
		public readonly Dictionary<string, string> PostedValues = new Dictionary<string, string>();

		public Result AddCommand(object p_command)
		{
			Commands.Add(p_command);
			return Result.Success;
		}
	}
}

namespace Welririx.UI.Web.Controls.Docking
{
	/// <summary>
	/// An applet that a calling applet opens.
	/// </summary>
	public abstract class ChildVisualApplet
	{
		readonly StateValues m_state = new StateValues();

		public Page Page;
		public IAccessUser CurrentUser;
		public string PagePath;
		public bool IsClosed, IsAccepted;
		public object[] ReturnValues;

		protected abstract string PageUrl { get; }
		public abstract Result InitView();
		public abstract Result DefaultFinishRule();
		public abstract Result DefaultCancelRule();
		protected virtual void CleanUpStateSettings() { }
		protected virtual Result SetDefaultValues() { return Result.Success; }
		protected virtual Result InitialLoad() { return Result.Success; }

		public Result Start()
		{
			Result rslt = Result.Success;

			rslt += SetDefaultValues();
			rslt += InitialLoad();

			return rslt;
		}

		protected object GetStateValue(string p_sName) { return m_state.ContainsKey(p_sName) ? m_state[p_sName] : null; }
		protected void SaveStateValue(string p_sName, object p_value) { m_state[p_sName] = p_value; }
		protected void ClearStateValue(string p_sName) { m_state.Remove(p_sName); }

		protected Result OpenMessageBox(string p_sText, ReturnHandler p_handler, CmdShowMessageBox.MessageBoxButton[] p_buttons)
		{
			return Page.AddCommand(new CmdShowMessageBox { Text = p_sText, Handler = p_handler, Buttons = p_buttons });
		}

		protected Result OpenModalWindow(string p_sUrl, int p_iWidth, int p_iHeight, string p_sTitle)
		{
			return Page.AddCommand(new CmdOpenModalWindow { Url = p_sUrl, Width = p_iWidth, Height = p_iHeight, Title = p_sTitle });
		}

		protected Result CloseApplet(bool p_bRefresh, bool p_bAccepted, params object[] p_values)
		{
			CleanUpStateSettings();
			IsClosed = true;
			IsAccepted = p_bAccepted;
			ReturnValues = p_values;
			return Result.Success;
		}

		protected Result CloseModalView(bool p_bRefresh, bool p_bAccepted, params object[] p_values) { return CloseApplet(p_bRefresh, p_bAccepted, p_values); }

		// ASP.NET prefixes the names of nested controls.
		protected object GetControlValueContaining(string p_sID)
		{
			return Page.PostedValues.FirstOrDefault(posted => posted.Key.Contains(p_sID)).Value;
		}
	}
}

namespace Welririx.UI.Web.Events
{
	public delegate Result ReturnHandler(params object[] args);
}

namespace Welririx.UI.Web.State
{
	public class StateValues : Dictionary<string, object> { }
}

namespace Welririx.UI.Web.UI.Controls
{
	public class CmdShowMessageBox
	{
		public enum MessageBoxButton { OK, Cancel, Override }

		public string Text;
		public ReturnHandler Handler;
		public MessageBoxButton[] Buttons;
	}

	public class CmdOpenModalWindow
	{
		public string Url, Title;
		public int Width, Height;
	}

	public class CmdSetValidationMsg
	{
		public readonly string ControlID, Message;

		public CmdSetValidationMsg(string p_sControlID, string p_sMessage)
		{
			ControlID = p_sControlID;
			Message = p_sMessage;
		}
	}
}
