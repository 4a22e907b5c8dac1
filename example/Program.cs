using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part: what the Unity player does for this game. It registers the scenes it builds,
/// loads MainMenu and runs the frame loop.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        UnityHost.RegisterScene("MainMenu", () => { });
        UnityHost.LoadScene("MainMenu");
        UnityHost.Frames(60);
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name + ", " + Time.frameCount + " frames");
        return 0;
    }
}
