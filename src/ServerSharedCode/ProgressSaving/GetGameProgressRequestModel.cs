/*
 * Names by Id the player whose saved progress is asked.
 */
namespace ServerSharedCode.ProgressSaving
{
    public class GetGameProgressRequestModel
    {
        public string Id { get; set; }
    }
}
