using System;

/// <summary>
/// One line of a song's lyrics (an entry of the song's "lyrics" in the song config): its text, the wait
/// before it is sung, how long it is sung, and its effect (0: a mask widens over it; 1: the wait
/// animation plays to the line's end).
/// </summary>
[Serializable]
public class LyricsInfo
{
    public string CurLyrics;
    public float Delay;
    public float Duration;
    public int effectType;
}
