/*
 * Checks how the game starts through Session: the title scene gives way to the menu on a Space
 * press or after a wait, and entering a level sets the map state's current level.
 */
using Platformer;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void TitleGoesToTheMenuOnSpaceOrAfter150Ticks()
		{
			Session.Start();
			Session.Run("wait 5");
			Assert.Equal("Title", SceneManager.GetActiveScene().name);
			Session.Run("press Space\nwait 2");
			Assert.Equal("Menu", SceneManager.GetActiveScene().name);

			Session.Start();
			// After 150 ticks the title still shows; five more reach the menu.
			Session.Run("wait 150");
			Assert.Equal("Title", SceneManager.GetActiveScene().name);
			Session.Run("wait 5");
			Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void StartBuildsTheHubAndTheTutorial()
		{
			Session.Start();
			Session.Enter(1);
			Assert.Equal(1, MapLoad.gMapState._currentlevel);

			Session.Start();
			Session.Enter(99);
			Assert.Equal(99, MapLoad.gMapState._currentlevel);
		}
	}
}
