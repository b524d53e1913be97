// Stand-in for the head office licence server, which is not rebuilt here. It listens on this
// machine only and ALWAYS refuses: every request is answered with a line whose 3-character code
// (403) is none of the codes the client accepts, and whose body says why.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public static class LicenseServer
{
    public const string Refusal = "403 Licence refused: this stand-in licence server accepts no client.";

    public static HttpListener Start(string prefix)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        listener.BeginGetContext(Answer, listener);
        return listener;
    }

    private static void Answer(IAsyncResult result)
    {
        HttpListener listener = (HttpListener)result.AsyncState;
        if (!listener.IsListening)
            return;
        HttpListenerContext context = listener.EndGetContext(result);
        listener.BeginGetContext(Answer, listener);
        new StreamReader(context.Request.InputStream).ReadToEnd();
        byte[] body = Encoding.ASCII.GetBytes(Refusal);
        context.Response.ContentLength64 = body.Length;
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    public static void Main(string[] args)
    {
        string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8085/";
        Start(prefix);
        Console.WriteLine("Licence server stand-in on " + prefix + ": every request is refused.");
        Thread.Sleep(Timeout.Infinite);
    }
}
