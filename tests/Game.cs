using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Phonics.Tests
{
    // Runs the game the way the README's start command does: the server stand-in on a free port of 127.0.0.1,
    // the player with a command file and its own persistentDataPath; returns what the player printed.
    public sealed class Game : IDisposable
    {
        public static readonly string Root = FindRoot();
        // The title's log-in as kid01, up to the lobby.
        public const string LogIn = "waitfor SceneTitle.PlaySequence.2\nclick SceneTitle/uiTitleMgr/menu OnGoBtnClick\nwait 1\n"
            + "type SceneTitle/uiTitleMgr/logIn/id kid01\ntype SceneTitle/uiTitleMgr/logIn/password pass01\n"
            + "click SceneTitle/uiTitleMgr/logIn OnLogInBtnClick\nwaitfor SceneLobby.PlaySequence.3 20\nwait 0.5\n";
        public readonly string dataPath = Path.Combine(Path.GetTempPath(), "phonics-test-" + Guid.NewGuid().ToString("N"));
        public readonly int port;
        readonly Process server;

        public Game(string serverData = null)
        {
            Directory.CreateDirectory(dataPath);
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            File.WriteAllText(Path.Combine(dataPath, "PlayerPrefs.json"), "{\"masterconfig_retry_url\": \"http://127.0.0.1:" + port + "/masterconfig/\"}");
            var serverDll = Path.Combine(Root, "stubs/Server/bin/Debug/net10.0/Server.dll");
            var dataFile = serverData ?? Path.Combine(Path.GetDirectoryName(serverDll), "data.json");
            server = Process.Start(new ProcessStartInfo("dotnet", $"\"{serverDll}\" {port} \"{dataFile}\"") { RedirectStandardOutput = true, RedirectStandardError = true });
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) break; }
                catch (SocketException) { Thread.Sleep(100); }
            }
        }

        public string Play(string commands)
        {
            var file = Path.Combine(dataPath, "commands.txt");
            File.WriteAllText(file, commands);
            var player = Path.Combine(Root, "stubs/Player/bin/Debug/net10.0/Player.dll");
            var p = Process.Start(new ProcessStartInfo("dotnet", $"\"{player}\" --data \"{dataPath}\" \"{file}\"") { RedirectStandardOutput = true, RedirectStandardError = true });
            var output = p.StandardOutput.ReadToEndAsync();
            var error = p.StandardError.ReadToEndAsync();
            if (!p.WaitForExit(180000)) p.Kill();
            return output.Result + error.Result + "\nexit " + p.ExitCode;
        }

        public void Dispose()
        {
            try { server.Kill(); } catch (InvalidOperationException) { }
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }

        static string FindRoot()
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Phonics.slnx"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }
}
