/// <summary>
/// Sub-item picking modes for audio entries, and whether a sub-item is a clip or a nested item.
/// </summary>
public enum AudioPickSubItemMode
{
	Disabled = 0,
	Random = 1,
	RandomNotSameTwice = 2,
	Sequence = 3,
	SequenceWithRandomStart = 4,
	AllSimultaneously = 5,
	TwoSimultaneously = 6,
	StartLoopSequenceWithFirst = 7,
	RandomNotSameTwiceOddsEvens = 8,
}

public enum AudioSubItemType
{
	Clip = 0,
	Item = 1,
}
