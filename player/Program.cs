// The start: the host's part of the headless engine stand-in.
public static class Program
{
    public static void Main(string[] args)
    {
    }
}
