static class Endless
{
    public static void Build() { }
}
