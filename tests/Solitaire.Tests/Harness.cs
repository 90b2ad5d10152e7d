using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine and the game keep static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the engine afresh with its own PlayerPrefs folder and plays through the scenes as the player does.
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        string data = Path.Combine(Path.GetTempPath(), "solitaire-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
        Engine.Reset();
        ResetStatics();
    }

    public virtual void Dispose() => Engine.Reset();

    // Game statics that outlive a scene: the portal's keys and token, the view queues, the tap lock, the streak.
    internal static void ResetStatics()
    {
        foreach (var (type, field) in new[] { (typeof(EncryptModel), "instance"), (typeof(FightGameData), "instance"), (typeof(Base), "defaultQueue"),
            (typeof(Base), "tipQueue"), (typeof(Base), "permanentQueue"), (typeof(CardOperation), "clickIntervalTime") })
            type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, field == "clickIntervalTime" ? false : null);
        FightMatchData.Clear();
        PlayCountModel.mContinueWinTimes = 0;
        UndoMgr.isUndo = false;
    }

    // The Main scene, run until its views are open and the board is laid out.
    protected static void LoadMain()
    {
        Engine.LoadScene("Main");
        Engine.RunSeconds(1);
    }

    protected static void Do(string command) => Host.Execute(command);

    protected static void Wait(float seconds) => Engine.RunSeconds(seconds);

    // Runs frames until done() holds, for as long as real work (a web request) may take.
    protected static bool WaitFor(Func<bool> done, float realSeconds = 15)
    {
        DateTime end = DateTime.Now.AddSeconds(realSeconds);
        while (!done() && DateTime.Now < end)
        {
            Engine.Step();
            Thread.Sleep(5);
        }
        return done();
    }

    protected static GameObject Find(string path) => Engine.Find(path, false);

    protected static string TextOf(string path) => Find(path).GetComponent<UnityEngine.UI.Text>().text;

    // Starts a random game from the game screen and waits until the deal is done.
    protected static void NewGame()
    {
        Do("click game@Button");
        Wait(0.5f);
        Do("click randomGame@Button");
        Wait(3);
    }

    // Lays the running deal out one move short of a win (suit A's queen on its face-down king, the other suits on their
    // foundations up to the queen, their kings face up) and taps that queen: auto-finish plays the rest.
    protected static void WinByAutoFinish()
    {
        CardGround g = CardGround.instance;
        Card C(int type, int n) => g.allCard.First(c => (int)c.cardType == type && c.cardNumber == n);
        foreach (CardCollect pile in g.sevenCollect.Concat(g.fourCollect).Append(g.residueCollect)) pile.cList.Clear();
        for (int t = 0; t < 4; t++)
            for (int n = 1; n <= (t == 0 ? 11 : 12); n++)
            {
                C(t, n).DirectShowDown();
                g.fourCollect[t].AddDirect(C(t, n), 0);
            }
        C(0, 13).DirectInvertShowDown();
        g.sevenCollect[0].AddDirect(C(0, 13), Config.cardDisA);
        for (int t = 0; t < 4; t++)
        {
            C(t, t == 0 ? 12 : 13).DirectShowDown();
            g.sevenCollect[t].AddDirect(C(t, t == 0 ? 12 : 13), Config.cardDisA);
        }
        Wait(0.5f);
        Do("click Canvas/CardGround/" + C(0, 12).name);
        Wait(1.5f);
    }
}

// The portal server stand-in on a free port of 127.0.0.1, with WEB_HOST pointed at it.
public sealed class PortalServer : IDisposable
{
    readonly Process process;
    public readonly List<string> Output = new List<string>();

    public PortalServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var start = new ProcessStartInfo("dotnet", $"PortalServer.dll {port}")
        {
            WorkingDirectory = AppContext.BaseDirectory, RedirectStandardOutput = true, UseShellExecute = false,
        };
        process = Process.Start(start);
        process.OutputDataReceived += (_, e) => { if (e.Data != null) lock (Output) Output.Add(e.Data); };
        process.BeginOutputReadLine();
        var deadline = DateTime.Now.AddSeconds(20);
        while (!Printed("listening") && DateTime.Now < deadline) Thread.Sleep(50);
        Environment.SetEnvironmentVariable("WEB_HOST", $"http://127.0.0.1:{port}");
    }

    public bool Printed(string part)
    {
        lock (Output) return Output.Any(line => line.Contains(part));
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("WEB_HOST", null);
        process.Kill();
        process.Dispose();
    }
}
