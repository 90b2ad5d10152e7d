// Stand-in for UniWebView's message: a page's "uniwebview://path?key=value&..." address split into path and args.
using System;
using System.Collections.Generic;

public class UniWebViewMessage
{
    public readonly string rawMessage, path;
    public readonly Dictionary<string, string> args = new Dictionary<string, string>();

    public UniWebViewMessage(string rawMessage)
    {
        this.rawMessage = rawMessage;
        int scheme = rawMessage.IndexOf("://");
        string rest = scheme < 0 ? rawMessage : rawMessage.Substring(scheme + 3);
        int query = rest.IndexOf('?');
        path = (query < 0 ? rest : rest.Substring(0, query)).TrimEnd('/');
        if (query < 0) return;
        foreach (string pair in rest.Substring(query + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            args[Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
        }
    }
}
