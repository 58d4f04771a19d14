using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void HomeShowsLevels()
	{
		World.Start();
		World.Load(Constants.Scenes.sceneLoader);
		Engine.Advance(2);
		Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}
}
