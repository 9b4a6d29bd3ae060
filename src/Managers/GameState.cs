/*
 * The two states of a game: running, or over.
 */
namespace Taps.Managers
{
    public enum GameState
    {
        Running,
        GameOver
    }
}
