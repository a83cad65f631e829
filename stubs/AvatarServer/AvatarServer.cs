// A small working replacement of the avatar image server, avatar.xboxlive.com, on this machine: it answers
// GET /avatar/<gamertag>/<file>, also asked as a proxy (http://avatar.xboxlive.com/avatar/<gamertag>/<file>),
// with the PNG <folder>/<gamertag>/<file>, and 404 where the folder does not hold it.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class AvatarServer
{
    // AvatarServer PORT FOLDER: listens on 127.0.0.1 at PORT.
    public static void Main(string[] args) => Serve(new TcpListener(IPAddress.Loopback, int.Parse(args[0])), args[1]).Wait();

    public static async Task Serve(TcpListener listener, string folder)
    {
        listener.Start();
        while (true) _ = Answer(await listener.AcceptTcpClientAsync(), folder);
    }

    static async Task Answer(TcpClient client, string folder)
    {
        using (client)
        {
            var stream = client.GetStream();
            var reader = new StreamReader(stream);
            var target = (await reader.ReadLineAsync()).Split(' ')[1];
            while (!string.IsNullOrEmpty(await reader.ReadLineAsync())) { }
            var path = new Uri(new Uri("http://avatar.xboxlive.com"), target).AbsolutePath.Split('/');
            var file = path.Length == 4 && path[1] == "avatar" ? Path.Combine(folder, path[2], path[3]) : "";
            var body = File.Exists(file) ? File.ReadAllBytes(file) : null;
            var head = body == null ? "404 Not Found\r\nContent-Length: 0" : "200 OK\r\nContent-Type: image/png\r\nContent-Length: " + body.Length;
            await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 " + head + "\r\nConnection: close\r\n\r\n"));
            if (body != null) await stream.WriteAsync(body);
        }
    }
}
