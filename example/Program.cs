// The host's part: stands in for the Unity player. It loads the first scene, runs frames and the log prints.
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        EngineHost.LoadScene("Start");
        EngineHost.RunFor(args.Length > 0 ? float.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture) : 5f);
        Debug.Log("Scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " at " + Time.time + " s");
    }
}
