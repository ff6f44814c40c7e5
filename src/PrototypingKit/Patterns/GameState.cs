using System;

namespace Assets.PrototypingKit.Patterns
{
    /// <summary>
    /// A game state: the method that runs once per frame while the state is current.
    /// </summary>
    public class GameState
    {
        private readonly Action _state;

        public GameState(Action state)
        {
            _state = state;
        }

        public void Run()
        {
            _state();
        }
    }
}
