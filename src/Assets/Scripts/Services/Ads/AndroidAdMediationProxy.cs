namespace Assets.Scripts.Services.Ads
{
    /// <summary>
    /// Hands out the mediation proxy. No ad network is built in here, so it is the editor proxy,
    /// as in an editor build.
    /// </summary>
    public static class AndroidAdMediationProxy
    {
        public static IAdMediationProxy Create()
        {
            return new EditorAdMediationProxy();
        }
    }
}
