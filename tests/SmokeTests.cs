using Xunit;

namespace PlayerHost.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void NewGameReachesDayOneMap()
        {
            var game = Game.ToDayOneMap();
            var screen = game.Do("look");
            Assert.Contains("Hours: 5 hours left", screen);
            Assert.Contains("Playground", screen);
        }
    }
}
