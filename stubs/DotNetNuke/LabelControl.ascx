<%@ Control Language="C#" ClassName="LabelControl" %>
<%-- Stand-in for the portal's label control (~/controls/LabelControl.ascx): shows its text. --%>
<script runat="server">public string Text { get; set; }</script>
<label><%: Text %></label>
