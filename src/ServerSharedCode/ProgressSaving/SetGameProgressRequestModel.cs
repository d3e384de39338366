/*
 * Carries a player's id with the progress bytes to store.
 */
namespace ServerSharedCode.ProgressSaving
{
    public class SetGameProgressRequestModel
    {
        public string Id { get; set; }

        public byte[] GameProgress { get; set; }
    }
}
