/*
 * Carries a player's id, a highscore and its world.
 */
namespace ServerSharedCode.Highscores
{
    public class SetHighscoreRequestModel
    {
        public string Id { get; set; }

        public int Highscore { get; set; }

        public string WorldName { get; set; }
    }
}
