namespace ServerSharedCode.ProgressSaving
{
    /// <summary>
    /// The saved progress bytes of the player, null when nothing was saved.
    /// </summary>
    public class GetGameProgressResponseModel
    {
        public string Id { get; set; }

        public byte[] GameProgress { get; set; }
    }
}
