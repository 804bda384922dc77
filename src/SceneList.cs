/// <summary>
/// The scene names, as BCSceneManager loads them.
/// </summary>
public enum SceneList
{
	none,
	intro,
	main,
	storycover,
	story,
	tutorial,
	myroom,
	boyselect,
	datemap,
	album,
	xcollection,
	resource,
}
