// Hidden-string tables of the protected build: nothing is decoded; each index answers a neutral placeholder
// (the resource names of Resources.5-.8 are hidden this way).
public static class StringLookup
{
    public static class StringTable
    {
        public static string Get(int index) => $"HiddenString#{index}";
    }
}

public static class ProtectedStrings
{
    public static class StringTable
    {
        public static string Get(int index) => $"HiddenString#{index}";
    }
}

public static class StringDecoder
{
    public static class Table
    {
        public static string Decode(int index) => $"HiddenString#{index}";
    }
}
