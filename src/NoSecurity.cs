using System;
using System.Collections.Generic;

public static class NoSecurity
{
    // Payloads issued for purchases still waiting for their answer; each one is good once.
    static HashSet<string> Keys;

    public static void Init()
    {
        if (Keys == null)
        {
            Keys = new HashSet<string>();
        }
    }
    public static string GenerateKey()
    {
        string Key = Guid.NewGuid().ToString("N");
        Keys.Add(Key);
        return Key;
    }
    public static bool CheckKey(string Key)
    {
        return Keys.Remove(Key);
    }
}
