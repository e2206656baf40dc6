using System.Collections.Generic;
using System.Linq;
using HydraCrossPlatform.ViewModels.Base;

namespace HydraCrossPlatform.Validations
{
    /// <summary>
    /// A rule a value must pass; ValidationMessage is shown when it fails.
    /// </summary>
    public interface IValidationRule<T>
    {
        string ValidationMessage { get; set; }

        bool Check(T value);
    }

    /// <summary>
    /// A value with its rules; Validate fills Errors with the messages of the rules it fails.
    /// </summary>
    public class ValidatableObject<T> : ExtendedBindableObject
    {
        readonly List<IValidationRule<T>> _validations = new List<IValidationRule<T>>();
        List<string> _errors = new List<string>();
        T _value;
        bool _isValid = true;

        public List<IValidationRule<T>> Validations
        {
            get { return _validations; }
        }

        public List<string> Errors
        {
            get { return _errors; }
            set
            {
                _errors = value;
                RaisePropertyChanged(() => Errors);
            }
        }

        public T Value
        {
            get { return _value; }
            set
            {
                _value = value;
                RaisePropertyChanged(() => Value);
            }
        }

        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                _isValid = value;
                RaisePropertyChanged(() => IsValid);
            }
        }

        public bool Validate()
        {
            Errors = _validations.Where(v => !v.Check(Value)).Select(v => v.ValidationMessage).ToList();
            IsValid = !Errors.Any();
            return IsValid;
        }
    }
}
