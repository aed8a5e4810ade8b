using System.Collections.Generic;

public static class GameData {
    // The car's specs by key; a later value replaces an earlier one.
    public static Dictionary<string, object> carSpecs = new Dictionary<string, object>();

    public static void AddCarSpec(string key, object value)
    {
        carSpecs[key] = value;
    }
}
