/*
 * Carries a player's id with the username to set.
 */
namespace ServerSharedCode.ProgressSaving
{
    public class SetUsernameRequestModel
    {
        public string Id { get; set; }

        public string Username { get; set; }
    }
}
