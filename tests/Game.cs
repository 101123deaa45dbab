using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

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
        readonly Task<string> serverLog;
        Process player;

        public Game(string serverData = null)
        {
            Directory.CreateDirectory(dataPath);
            var serverDll = Path.Combine(Root, "stubs/Server/bin/Debug/net10.0/Server.dll");
            var dataFile = serverData ?? Path.Combine(Path.GetDirectoryName(serverDll), "data.json");
            // A free port can be taken again before the server binds it: then the server exits and another port is tried.
            for (int attempt = 1; ; attempt++)
            {
                var l = new TcpListener(IPAddress.Loopback, 0);
                l.Start();
                port = ((IPEndPoint)l.LocalEndpoint).Port;
                l.Stop();
                server = Process.Start(new ProcessStartInfo("dotnet", $"\"{serverDll}\" {port} \"{dataFile}\"") { RedirectStandardOutput = true, RedirectStandardError = true });
                var listening = server.StandardOutput.ReadLine();
                if (listening != null && listening.StartsWith("Server  listening on"))
                    break;
                server.WaitForExit();
                if (attempt == 3)
                    throw new InvalidOperationException("the server stand-in exited with " + server.ExitCode + ": " + listening + server.StandardError.ReadToEnd());
            }
            serverLog = server.StandardOutput.ReadToEndAsync();
            File.WriteAllText(Path.Combine(dataPath, "PlayerPrefs.json"), "{\"masterconfig_retry_url\": \"http://127.0.0.1:" + port + "/masterconfig/\"}");
        }

        // Stops the server and returns the requests it logged.
        public string ServerLog()
        {
            server.Kill();
            return serverLog.Result;
        }

        // The player driven through standard input, one batch of commands at a time; returns what the batch printed.
        public string Run(string commands)
        {
            if (player == null)
                player = Process.Start(new ProcessStartInfo("dotnet", $"\"{Root}/stubs/Player/bin/Debug/net10.0/Player.dll\" --data \"{dataPath}\"") { RedirectStandardInput = true, RedirectStandardOutput = true });
            player.StandardInput.WriteLine(commands + "\nwait 0");
            var output = new StringBuilder();
            for (string line; (line = player.StandardOutput.ReadLine()) != null && line != "> wait 0";) output.AppendLine(line);
            return output.ToString();
        }

        // The player's build output; a test may run a copy of it.
        public string playerDir = Path.Combine(Root, "stubs/Player/bin/Debug/net10.0");

        public string Play(string commands)
        {
            var file = Path.Combine(dataPath, "commands.txt");
            File.WriteAllText(file, commands);
            var player = Path.Combine(playerDir, "Player.dll");
            var p = Process.Start(new ProcessStartInfo("dotnet", $"\"{player}\" --data \"{dataPath}\" \"{file}\"") { RedirectStandardOutput = true, RedirectStandardError = true });
            var output = p.StandardOutput.ReadToEndAsync();
            var error = p.StandardError.ReadToEndAsync();
            if (!p.WaitForExit(180000)) p.Kill();
            return output.Result + error.Result + "\nexit " + p.ExitCode;
        }

        public void Dispose()
        {
            try { player?.Kill(); } catch (InvalidOperationException) { }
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
