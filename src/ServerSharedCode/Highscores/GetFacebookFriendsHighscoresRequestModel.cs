using System.Collections.Generic;

namespace ServerSharedCode.Highscores
{
    /// <summary>
    /// Asks for the highscores of the player and their friends in one world, sending the
    /// player's own.
    /// </summary>
    public class GetFacebookFriendsHighscoresRequestModel
    {
        public string Id { get; set; }

        public int Highscore { get; set; }

        public List<string> FriendsIds { get; set; }

        public string WorldName { get; set; }
    }
}
