using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class StartTests : Fresh
    {
        [Fact]
        public void BootShowsTheTitleScreen()
        {
            var game = Start();
            Assert.Contains("screen: Title", game.Run("show"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void PushStartGoesIntoTheVillage()
        {
            var game = Start();
            game.ToVillage();
            Assert.Equal(GameManager.ScreenEnum.MainMenu, GameManager.I.screenState);
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
