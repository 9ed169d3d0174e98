using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh game for each test: a new data folder, the engine and every static of the game back to
/// its start, the scenes built by the host's builders.
/// </summary>
static class World
{
    public static string Start(string dataDir = null)
    {
        dataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        StandIn.Reset(dataDir);
        ResetStatics();
        Scenes.Register();
        StandIn.Start("Loading");
        Commands.StartUp();
        return dataDir;
    }

    static Dictionary<FieldInfo, object> initial;

    /// <summary>
    /// Puts every static field of the game and its stand-ins back to the value it had before the
    /// first test; collections and arrays start empty again.
    /// </summary>
    static void ResetStatics()
    {
        bool first = initial == null;
        if (first)
        {
            initial = new Dictionary<FieldInfo, object>();
            foreach (var type in typeof(GameController).Assembly.GetTypes())
            {
                if (!type.ContainsGenericParameters)
                {
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                }
            }
        }
        foreach (var type in typeof(GameController).Assembly.GetTypes())
        {
            if (type.ContainsGenericParameters || (type.Namespace ?? "").StartsWith("UnityEngine"))
            {
                continue;
            }
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.IsLiteral)
                {
                    continue;
                }
                if (first)
                {
                    initial[field] = field.GetValue(null);
                    continue;
                }
                object value = initial[field];
                if (field.IsInitOnly)
                {
                    var clear = value == null ? null : value.GetType().GetMethod("Clear", Type.EmptyTypes);
                    if (clear != null && !(value is Array))
                    {
                        clear.Invoke(value, null);
                    }
                }
                else if (value is Array)
                {
                    field.SetValue(null, Array.CreateInstance(value.GetType().GetElementType(), ((Array)value).Length));
                }
                else if (value is ICollection && value.GetType().GetConstructor(Type.EmptyTypes) != null)
                {
                    field.SetValue(null, Activator.CreateInstance(value.GetType()));
                }
                else
                {
                    field.SetValue(null, value);
                }
            }
        }
    }

    /// <summary>A fresh game, signed in without Facebook under that name: the main menu.</summary>
    public static string ToMenu(string name = "Al")
    {
        var dir = Start();
        Commands.Type("UI/Login/NameInput", name);
        Commands.Click("UI/Login/FreeButton");
        return dir;
    }

    public static bool Active(string path)
    {
        return GameObject.Find(path) != null;
    }

    /// <summary>Quits as the player would and starts the game again on the same data.</summary>
    public static void Restart(string dataDir)
    {
        StandIn.Quit();
        Start(dataDir);
    }

    public static string ScreenName
    {
        get { return UIController.Instance.StateMachine.currentState.name; }
    }

    public static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<UILabel>().text;
    }
}
