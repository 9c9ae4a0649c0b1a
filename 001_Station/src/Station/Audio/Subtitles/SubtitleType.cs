namespace Station.Audio.Subtitles
{
	/// <summary>
	/// The kind of a subtitle, each shown only while its own setting in Subtitles is on.
	/// </summary>
	public enum SubtitleType : byte
	{
		Narrative,
		ClosedCaption,
		Translation
	}
}
