// Stand-in for the update server, which can't be reached from here. It serves one package on
// 127.0.0.1 through exactly the two calls UpdateClient makes:
//   GET /api/product/hwp_merge/latest-version      the package's version, SHA-256, size and notes
//   GET /api/product/hwp_merge/download?version=V  the package itself when V is its version
// Usage: UpdateServer PORT PACKAGE.zip VERSION "RELEASE NOTES"
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web.Script.Serialization;

namespace UpdateServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.Error.WriteLine("usage: UpdateServer PORT PACKAGE.zip VERSION \"RELEASE NOTES\"");
                return 2;
            }
            string prefix = "http://127.0.0.1:" + int.Parse(args[0]) + "/";
            byte[] package = File.ReadAllBytes(args[1]);
            string version = args[2];
            string checksum;
            using (SHA256 sha = SHA256.Create())
                checksum = BitConverter.ToString(sha.ComputeHash(package)).Replace("-", "").ToLowerInvariant();
            byte[] latest = Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(new Dictionary<string, object>
            {
                { "success", true },
                { "hasUpdate", true },
                { "data", new Dictionary<string, object> { { "version", version }, { "checksum", checksum }, { "fileSize", package.LongLength }, { "releaseNotes", args[3] } } },
            }));

            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add(prefix);
                listener.Start();
                Console.WriteLine("serving " + args[1] + " as version " + version + " on " + prefix);
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    string path = context.Request.Url.AbsolutePath;
                    if (path == "/api/product/hwp_merge/latest-version")
                        Send(context, 200, "application/json", latest);
                    else if (path == "/api/product/hwp_merge/download" && context.Request.QueryString["version"] == version)
                        Send(context, 200, "application/zip", package);
                    else
                        Send(context, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
                    Console.WriteLine(context.Response.StatusCode + " " + context.Request.Url.PathAndQuery);
                }
            }
        }

        private static void Send(HttpListenerContext context, int status, string type, byte[] body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
