// The engine's part: registers the prefabs and the levels, then runs the loop from level 0
// or from the level given as the argument.
using System;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static void Register()
        {
            MenuPrefabs.Register();
            GamePrefabs.Register();
            Engine.RegisterLevel(0, Level0.Build);
            Engine.RegisterLevel(1, () => Level1.Build(false));
            Engine.RegisterLevel(2, () => Level1.Build(true));
        }

        public static int Main(string[] args)
        {
            Register();
            Engine.Run(args.Length > 0 ? int.Parse(args[0]) : 0);
            // The network threads of the game don't end by themselves.
            Environment.Exit(0);
            return 0;
        }
    }
}
