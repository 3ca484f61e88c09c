/*
 * Drives the menu from a cleared first launch into level one, then checks that Scene_1 shows only
 * the first of nine level roots and that the player stands at its spawn point.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
	[Fact]
	public void MenuLevelOneStartsTheMissionAtItsStart()
	{
		Play.Menu();
		Play.Run("tap Play", "tap Level1", "wait 5");
		Assert.Equal("Scene_1", SceneManager.GetActiveScene().name);
		GameManager gm = GameManager.Instance;
		Assert.True(gm.Levels[0].activeSelf);
		for (int i = 1; i < 9; i++)
			Assert.False(gm.Levels[i].activeSelf);
		Assert.Equal(GameObject.FindGameObjectWithTag("playerPos").transform.position, GameObject.FindGameObjectWithTag("Player").transform.position);
		Assert.Contains("Level:  1 / 8", Game.Show());
	}
}
