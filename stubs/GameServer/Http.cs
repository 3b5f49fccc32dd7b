// Stand-in for the game's web server: the version info (Server.updateUrl), the notice and the
// resource patches (a zip of a folder given on the command line), on 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        private HttpListener http;

        // The version the server announces (the client's own: no update), and an optional patch
        // folder: when set, the server announces the next sub-version and serves the folder as its patch
        // (its files go to the client's patch folder, GameConfig.Prop.GetPatchPath).
        public int VersionCode = GameVersion.code;
        public string PatchFolder;
        public string Notice = "Welcome. (Notice of the game server stand-in.)";

        private void StartHttp(int port)
        {
            HttpListener h = new HttpListener();
            h.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            h.Start();
            http = h;
            Thread t = new Thread(() => HttpLoop(h)) { IsBackground = true, Name = "GameServer.Http" };
            t.Start();
        }

        private void StopHttp()
        {
            if (http != null)
            {
                http.Close();
                http = null;
            }
        }

        private string BaseUrl { get { return string.Format("http://127.0.0.1:{0}", HttpPort); } }

        private void HttpLoop(HttpListener h)
        {
            while (true)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = h.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    byte[] body = Answer(ctx.Request.Url.AbsolutePath);
                    ctx.Response.StatusCode = body == null ? 404 : 200;
                    if (body != null)
                    {
                        ctx.Response.OutputStream.Write(body, 0, body.Length);
                    }
                }
                catch (Exception e)
                {
                    Log("GameServer http: " + e.Message);
                    ctx.Response.StatusCode = 500;
                }
                ctx.Response.Close();
            }
        }

        // The version announced over HTTP and in the newVersion reply.
        public int AnnouncedVersion
        {
            get { return string.IsNullOrEmpty(PatchFolder) ? VersionCode : VersionCode + 1; }
        }

        private byte[] Answer(string path)
        {
            int code = AnnouncedVersion;
            if (path.StartsWith("/update/"))
            {
                Updater.VersionInfo info = new Updater.VersionInfo(code);
                info.PatchUrl = BaseUrl + "/patch/list";
                info.NoticeUrl = BaseUrl + "/notice";
                info.Port = Port;
                return Encoding.UTF8.GetBytes(LitJson.JsonMapper.ToJson(info));
            }
            if (path == "/patch/list")
            {
                // one patch per sub-version up to the announced one
                int sub = code % 100;
                string[] list = new string[sub];
                for (int i = 0; i < sub; ++i)
                {
                    list[i] = string.Format("{0}/patch/{1}.zip", BaseUrl, i + 1);
                }
                return Encoding.UTF8.GetBytes(LitJson.JsonMapper.ToJson(list));
            }
            if (path.StartsWith("/patch/") && path.EndsWith(".zip"))
            {
                return ZipFolder(PatchFolder);
            }
            if (path == "/notice")
            {
                return Encoding.UTF8.GetBytes(Notice);
            }
            return null;
        }

        private static byte[] ZipFolder(string folder)
        {
            MemoryStream mem = new MemoryStream();
            using (ZipOutputStream zip = new ZipOutputStream(mem))
            {
                zip.IsStreamOwner = false;
                if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                {
                    foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                    {
                        string name = GameConfig.Prop.PatchDir + "/" + Path.GetRelativePath(folder, file).Replace('\\', '/');
                        zip.PutNextEntry(new ZipEntry(name));
                        byte[] data = File.ReadAllBytes(file);
                        zip.Write(data, 0, data.Length);
                        zip.CloseEntry();
                    }
                }
            }
            return mem.ToArray();
        }
    }
}
