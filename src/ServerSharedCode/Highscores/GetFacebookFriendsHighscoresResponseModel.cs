using System.Collections.Generic;

namespace ServerSharedCode.Highscores
{
    /// <summary>
    /// The stored highscores of the asked players in one world.
    /// </summary>
    public class GetFacebookFriendsHighscoresResponseModel
    {
        public string Id { get; set; }

        public string WorldName { get; set; }

        public List<FriendHighscore> Highscores { get; set; }

        public class FriendHighscore
        {
            public string Id { get; set; }

            public int Highscore { get; set; }
        }
    }
}
