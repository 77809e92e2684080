<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welnovel.DNN.Modules.DMX.Navigator.Navigator" %>
<%@ Register TagPrefix="ComponentArt" Namespace="ComponentArt.Web.UI" Assembly="ComponentArt.Web.UI" %>
<script type="text/javascript">var navigatorBaseUrl = '<%= BaseUrl %>';</script>
<ComponentArt:TreeView ID="tvNavigate" runat="server" ClientSideOnNodeSelect="navigatorNodeSelect" />
