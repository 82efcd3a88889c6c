// The start: plays the engine's part, loads the first scene and turns typed commands into frames.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Scenes.Register();
            SceneManager.LoadScene(Scenes.FirstScene);
            Engine.Step();

            Commands commands = new Commands(Console.Out);
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (!commands.Run(line))
                {
                    break;
                }
            }
            if (!Engine.QuitRequested)
            {
                Application.Quit();
            }
        }
    }
}
