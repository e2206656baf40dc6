namespace HydraCrossPlatform.Validations
{
    /// <summary>
    /// Fails for null, empty or blank text.
    /// </summary>
    public class IsNotNullOrEmptyRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            if (value == null)
            {
                return false;
            }
            return !string.IsNullOrWhiteSpace(value.ToString());
        }
    }
}
