using System;

/// <summary>
/// The lines of one dialogue, shown one at a time by DialoguePlayer.
/// </summary>
[Serializable]
public class Dialogue
{
    public string[] lines;
}
