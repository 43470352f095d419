// The host's part: stands in for the Unity player. It brings up the stand-in servers the game talks to (the market's
// files from example/Market, the remote log), loads the first scene, runs frames at their pace and the log prints.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        var market = new MarketServer();
        market.Start(Path.Combine(AppContext.BaseDirectory, "Market"));
        // The port the scene's NetLogger uses.
        var log = new LogServer();
        log.Start(9000);

        Scenes.Register();
        EngineHost.LoadScene("Start");
        var seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
        for (float time = 0; time < seconds; time += EngineHost.DeltaTime)
        {
            EngineHost.Step();
            Thread.Sleep(TimeSpan.FromSeconds(EngineHost.DeltaTime));
        }
        Debug.Log("Scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " at " + Time.time + " s");

        log.Stop();
        market.Stop();
    }
}
