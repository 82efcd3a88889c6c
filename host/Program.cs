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
            // Builders are registered before the load, so FirstScene has one.
            Scenes.Register();
            SceneManager.LoadScene(Scenes.FirstScene);
            // One frame runs so the loaded scene is up before any command is read.
            Engine.Step();

            Commands commands = new Commands(Console.Out);
            string line;
            // Stops on a quit request, at end of input (null) or when Run returns false.
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                try
                {
                    if (!commands.Run(line))
                    {
                        break;
                    }
                }
                catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException)
                {
                    // Only these exception types mark a bad line and the loop goes on; any other
                    // leaves Main.
                    Console.WriteLine("bad command: " + line);
                }
            }
            if (!Engine.QuitRequested)
            {
                Application.Quit();
            }
        }
    }
}
