/*
 * Tells, for a player's id, whether the progress was saved.
 */
namespace ServerSharedCode.ProgressSaving
{
    public class SetGameProgressResponseModel
    {
        public string Id { get; set; }

        public bool IsSaved { get; set; }
    }
}
