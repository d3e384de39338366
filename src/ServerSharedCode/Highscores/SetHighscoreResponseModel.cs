namespace ServerSharedCode.Highscores
{
    /// <summary>
    /// The highscore the server keeps for the world after the set: the larger of the stored and
    /// the sent one.
    /// </summary>
    public class SetHighscoreResponseModel
    {
        public string WorldName { get; set; }

        public int SetValue { get; set; }
    }
}
