<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welnovel.DNN.Modules.DMX.Navigator.Settings" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<%@ Register TagPrefix="dmx" Namespace="Welnovel.DNN.Modules.DMX.Controls.Admin" Assembly="DMX" %>
<p>
    <dnn:Label ID="plHeight" runat="server" Text="Height" />
    <asp:TextBox ID="txtHeight" runat="server" />
    <asp:RequiredFieldValidator ID="rfvHeight" runat="server" ControlToValidate="txtHeight" Display="Dynamic" ErrorMessage="Height is required." />
    <asp:CompareValidator ID="cvHeight" runat="server" ControlToValidate="txtHeight" Operator="DataTypeCheck" Type="Integer" Display="Dynamic" ErrorMessage="Height must be a whole number." />
</p>
<p>
    <dnn:Label ID="plWidth" runat="server" Text="Width" />
    <asp:TextBox ID="txtWidth" runat="server" />
    <asp:RequiredFieldValidator ID="rfvWidth" runat="server" ControlToValidate="txtWidth" Display="Dynamic" ErrorMessage="Width is required." />
    <asp:CompareValidator ID="cvWidth" runat="server" ControlToValidate="txtWidth" Operator="DataTypeCheck" Type="Integer" Display="Dynamic" ErrorMessage="Width must be a whole number." />
</p>
<p><dmx:Settings ID="ctlDmxSettings" runat="server" /></p>
