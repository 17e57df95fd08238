<%@ Page Language="C#" %>
<%@ Import Namespace="Elsalin.Utils" %>
<%@ Import Namespace="Elsalin.Utils.IPHelper" %>
<%@ Import Namespace="Elsalin.Utils.Session" %>
<script runat="server">
    protected string Text, Replaced, IPXml, StateServer;

    protected void Page_Load(object sender, EventArgs e)
    {
        Text = Request.QueryString["text"] ?? "";
        Replaced = PoliticsHelper.AbuseReplace(Text, "***", true);
        IPXml = IPInfo.AddIPForXml(null, new IPInfoModel());
        // Mono's session state never calls a partition resolver, so the page does the host's part.
        LoadBalancePartitionResolver resolver = new LoadBalancePartitionResolver();
        resolver.Initialize();
        StateServer = resolver.ResolvePartition(Session.SessionID);
    }
</script>
<!DOCTYPE html>
<html>
<head><title>Elsalin.Utils example</title></head>
<body>
<form action="Default.aspx" method="get"><input name="text" value="<%= HttpUtility.HtmlAttributeEncode(Text) %>" /><input type="submit" /></form>
<p>PoliticsHelper: <span id="replaced"><%= HttpUtility.HtmlEncode(Replaced) %></span></p>
<p>IPInfo: <span id="ip"><%= HttpUtility.HtmlEncode(IPXml) %></span></p>
<p>State server: <span id="server"><%= StateServer %></span></p>
<p>Generated: <%= DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") %></p>
</body>
</html>
