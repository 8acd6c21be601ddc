/// <summary>
/// The start: builds the scene that the first argument names, the lobby by default, and runs it.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "stage")
        {
            Scenes.Stage();
        }
        else
        {
            Scenes.Lobby();
        }
        Scenes.Wait(1);
    }
}
