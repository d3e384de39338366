namespace Assets.Scripts.Extentions.SecureTypes
{
    /// <summary>
    /// An observable secure int that also converts straight to int, so it compares with numbers.
    /// </summary>
    public class ObservableSecureInt32 : Observable<SecureInt32>
    {
        public ObservableSecureInt32(SecureInt32 initialValue) : base(initialValue)
        {
        }

        public static implicit operator int(ObservableSecureInt32 observable)
        {
            return observable.Value;
        }
    }
}
