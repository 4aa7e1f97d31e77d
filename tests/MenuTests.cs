using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void FirstRunHidesContinueAndMovesTheLogo()
	{
		using var game = new Game();
		Assert.Null(GameObject.Find("Continue"));
		Assert.Equal(new Vector2(0, -35).ToString(), GameObject.Find("logoText").GetComponent<RectTransform>().anchoredPosition.ToString());
		Assert.Contains("[sound] music0", game.All);
		Assert.Contains("[sound] music2", game.All);
		Assert.Equal(0.9f, AudioListener.volume);
	}
}
