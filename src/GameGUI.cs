using System;
using System.Collections.Generic;

// The GUI's named events: a control fires a name with CallP, which calls every handler registered under it.
public static class GameGUI {
    static Dictionary<string, List<Action<object[]>>> handlers = new Dictionary<string, List<Action<object[]>>>();

    // Sets the one handler of a name.
    public static void RegisterP(string name, Action<object[]> handler)
    {
        handlers[name] = new List<Action<object[]>>();
        RegisterPAdd(name, handler);
    }
    public static void RegisterPAdd(string name, Action<object[]> handler)
    {
        if (!handlers.ContainsKey(name))
        {
            handlers[name] = new List<Action<object[]>>();
        }
        handlers[name].Add(handler);
    }
    // An unknown name does nothing.
    public static void CallP(string name, params object[] values)
    {
        if (handlers.ContainsKey(name))
        {
            foreach (var handler in handlers[name].ToArray())
            {
                handler(values);
            }
        }
    }
}
