// The start: builds the scenes as Unity would load them, runs the frame loop and passes on the
// player's input from standard input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        StandIn.Start("Loading");
        Commands.StartUp();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                if (!Commands.Execute(line))
                {
                    break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        StandIn.Quit();
    }
}
