using System;

/// <summary>
/// One note's text in each language, in the order the notes XML lists its languages.
/// </summary>
[Serializable]
public class Notes
{
    public string[] text;
}
