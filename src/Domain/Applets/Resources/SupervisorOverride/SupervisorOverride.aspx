<%@ Page Language="C#" Inherits="Welririx.Resources.SupervisorOveride" %>
<form runat="server">
	<asp:TextBox ID="ebUserName" runat="server" />
	<asp:TextBox ID="ebPassword" TextMode="Password" runat="server" />
	<asp:Button ID="btnOK" Text="OK" runat="server" />
	<asp:Button ID="btnCancel" Text="Cancel" runat="server" />
</form>
