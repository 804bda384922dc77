/// <summary>
/// Button sound kinds and build target platforms, numbered from 0.
/// </summary>
public enum BtnSoundType
{
	e_button = 0,
	e_touch = 1,
	e_tab = 2,
}

public enum BuildPlatform
{
	WebPlayer = 0,
	Standalones = 1,
	IOS = 2,
	Android = 3,
	WP8 = 4,
	WebGL = 5,
}
