// Stand-in for the update server of EvbeTecUpdater (003). DownloaderForm names the server's hosts in
// its URLs; here Mono reaches this server through http_proxy instead, so it takes proxy-style
// requests ("GET http://host/path HTTP/1.1") as well as plain paths. It listens on loopback only
// and answers each GET with the file of the given folder named as the last segment of the path
// (ver.txt, releasenotes*.txt, EvbeTec.exe_<major>[_<betaRev>]), or 404 when there is none.
// Usage: UpdateServer.exe <folder> [port]   (port 8080 when none is given)
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace UpdateServer {
    internal static class Program {
        private static void Main(string[] args) {
            string folder = Path.GetFullPath(args[0]);
            int port = args.Length > 1 ? int.Parse(args[1]) : 8080;
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Serving " + folder + " on 127.0.0.1:" + port);
            while(true) {
                TcpClient client = listener.AcceptTcpClient();
                Task.Run(() => Serve(client, folder));
            }
        }

        private static void Serve(TcpClient client, string folder) {
            try {
                using(client) {
                    NetworkStream stream = client.GetStream();
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string[] request = (reader.ReadLine() ?? "").Split(' ');
                    while(!string.IsNullOrEmpty(reader.ReadLine())) {
                        // the headers are not needed
                    }
                    string path = request.Length > 1 ? request[1] : "";
                    int query = path.IndexOf('?');
                    if(query >= 0) {
                        path = path.Substring(0, query);
                    }
                    string name = Uri.UnescapeDataString(path.Substring(path.LastIndexOf('/') + 1));
                    string file = Path.Combine(folder, name);
                    byte[] body = (request[0] == "GET" && name.Length > 0 && File.Exists(file)) ? File.ReadAllBytes(file) : null;
                    string status = body != null ? "200 OK" : "404 Not Found";
                    Console.WriteLine(string.Join(" ", request) + " -> " + status);
                    body = body ?? Encoding.ASCII.GetBytes("Not Found");
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: application/octet-stream\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                }
            }
            catch(IOException ex) {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
