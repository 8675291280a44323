// Stand-in for the UploadDoc web service that a SharePoint site serves at
// <site>/_vti_bin/UploadDoc.asmx: it asks for Basic authentication and answers the SOAP call
// GetUserPermission with the permission level of the user that logged on.
// Usage: UploadDocService http://127.0.0.1:PORT/ DOMAIN\user:password:level ...
// (level -1: the user has no permission on the site).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public static class UploadDocService
{
    /// <summary>
    /// Starts listening on the prefix for the users given as domain\user:password:level.
    /// </summary>
    public static HttpListener Start(string prefix, IEnumerable<string> users)
    {
        // domain\user as the Authorization header sends it -> { password, level }.
        Dictionary<string, string[]> accounts = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        foreach (string user in users)
        {
            int first = user.IndexOf(':'), last = user.LastIndexOf(':');
            accounts[user.Substring(0, first)] = new string[] { user.Substring(first + 1, last - first - 1), user.Substring(last + 1) };
        }
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Thread thread = new Thread(() =>
        {
            while (listener.IsListening)
            {
                try
                {
                    Answer(listener.GetContext(), accounts);
                }
                catch (Exception)
                {
                }
            }
        });
        thread.IsBackground = true;
        thread.Start();
        return listener;
    }

    static void Answer(HttpListenerContext context, Dictionary<string, string[]> accounts)
    {
        HttpListenerResponse response = context.Response;
        string auth = context.Request.Headers["Authorization"] ?? "";
        string[] account = null;
        if (auth.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
        {
            string pair = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6).Trim()));
            int colon = pair.IndexOf(':');
            if (colon < 0 || !accounts.TryGetValue(pair.Substring(0, colon), out account) || account[0] != pair.Substring(colon + 1))
            {
                account = null;
            }
        }
        if (account == null)
        {
            response.StatusCode = 401;
            response.AddHeader("WWW-Authenticate", "Basic realm=\"UploadDoc\"");
        }
        else if (!context.Request.Url.AbsolutePath.EndsWith("/_vti_bin/UploadDoc.asmx", StringComparison.OrdinalIgnoreCase))
        {
            response.StatusCode = 404;
        }
        else
        {
            byte[] body = Encoding.UTF8.GetBytes(
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                "<GetUserPermissionResponse xmlns=\"http://tempuri.org/\"><GetUserPermissionResult>" + account[1] +
                "</GetUserPermissionResult></GetUserPermissionResponse></soap:Body></soap:Envelope>");
            response.ContentType = "text/xml; charset=utf-8";
            response.OutputStream.Write(body, 0, body.Length);
        }
        response.Close();
    }

    static void Main(string[] args)
    {
        Start(args[0], args.Skip(1));
        Console.WriteLine("UploadDoc stand-in listening on " + args[0]);
        Thread.Sleep(Timeout.Infinite);
    }
}
