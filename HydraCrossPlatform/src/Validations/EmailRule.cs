/*
 * Validation rule accepting text shaped like an email address.
 */
using System.Text.RegularExpressions;

namespace HydraCrossPlatform.Validations
{
    /// <summary>
    /// Fails unless the text has the form name@domain.tld.
    /// </summary>
    public class EmailRule<T> : IValidationRule<T>
    {
        static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            if (value == null)
            {
                return false;
            }
            return EmailPattern.IsMatch(value.ToString().Trim());
        }
    }
}
