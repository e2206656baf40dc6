/*
 * Backs a registration form with five validated text fields. Each field has a not-empty rule, and
 * the email field also has a format rule. ValidateCommand checks one field at a time, while
 * GetStarted checks all of them. When every field passes, the user details are saved to two
 * stores, navigation to HomeProjectPanelViewModel is queued on the main thread, and a toast is
 * shown. Otherwise IsValid becomes false and no data is saved.
 */
using System;
using System.Windows.Input;
using HydraCrossPlatform.Services.Interfaces;
using HydraCrossPlatform.Validations;
using Xamarin.Forms;
using HydraCrossPlatform.DependencyServices;
using Acr.UserDialogs;
using HydraCrossPlatform.Helpers;

namespace HydraCrossPlatform.ViewModels
{
    public class UserRegistrationPageViewModel : ViewModelBase
    {

        #region ValidationObjects
        ValidatableObject<string> _userName;
        ValidatableObject<string> _userDesignation;
        ValidatableObject<string> _userOrganization;
        ValidatableObject<string> _userEmail;
        ValidatableObject<string> _userMobileNumber;
        #endregion ValidationObjects

        public UserRegistrationPageViewModel()
        {
            OnLaunch = true;
            _userName = new ValidatableObject<string>();
            _userDesignation = new ValidatableObject<string>();
            _userOrganization = new ValidatableObject<string>();
            _userEmail = new ValidatableObject<string>();
            _userMobileNumber = new ValidatableObject<string>();
            // AddValidations adds rules to the fields, so it must run after they are created.
            AddValidations();
        }
        #region Validation
        void AddValidations()
        {
            _userName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "User Name should not be empty" });
            _userDesignation.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Designation should not be empty" });
            _userOrganization.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Organization should not be empty" });
            _userMobileNumber.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Mobile number should not be empty" });
            _userEmail.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Email should not be empty" });
            // The email field carries two rules: an empty value fails the first, and the second
            // checks the address format.
            _userEmail.Validations.Add(new EmailRule<string> { ValidationMessage = "Invalid Email" });
        }
        #endregion Validation

        #region Properties
        public bool OnLaunch { get; set; }

        /// <summary>
        /// Assigning a new object through this setter drops the rules that the constructor attached
        /// to the old one.
        /// </summary>
        public ValidatableObject<string> UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                RaisePropertyChanged(() => UserName);
            }
        }
        public ValidatableObject<string> UserDesignation
        {
            get { return _userDesignation; }
            set
            {
                _userDesignation = value;
                RaisePropertyChanged(() => UserDesignation);
            }
        }
        public ValidatableObject<string> UserOrganization
        {
            get { return _userOrganization; }
            set
            {
                _userOrganization = value;
                RaisePropertyChanged(() => UserOrganization);
            }
        }
        public ValidatableObject<string> UserEmail
        {
            get { return _userEmail; }
            set
            {
                _userEmail = value;
                RaisePropertyChanged(() => UserEmail);
            }
        }
        public ValidatableObject<string> UserMobileNumber
        {
            get { return _userMobileNumber; }
            set
            {
                _userMobileNumber = value;
                RaisePropertyChanged(() => UserMobileNumber);
            }
        }

        bool _isValid;

        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                _isValid = value;
                RaisePropertyChanged(() => IsValid);
            }
        }
        #endregion Properties

        #region ICommands
        public ICommand ValidateCommand
        {
            // The command parameter names the field to check. A new Command is built on every get.
            get { return new Command<string>((o) => Validate(o.ToString())); }
        }

        /// <summary>
        /// A name that matches one of the cases validates only that field. Any other string,
        /// including an empty one, validates all five.
        /// </summary>
        public bool Validate(string validateOption)
        {
            switch (validateOption)
            {
                case "UserName":
                    return _userName.Validate();
                case "UserDesignation":
                    return _userDesignation.Validate();
                case "UserOrganization":
                    return _userOrganization.Validate();
                case "UserEmail":
                    return _userEmail.Validate();
                case "UserMobileNumber":
                    return _userMobileNumber.Validate();
                default:
                    // Each result is stored before they are combined, so every field is validated
                    // and shows its own message. Combining the calls directly with && would stop
                    // at the first failure.
                    bool isValidName = _userName.Validate();
                    bool isValidDesignation = _userDesignation.Validate();
                    bool isValidOrganization = _userOrganization.Validate();
                    bool isValidMobileNumber = _userMobileNumber.Validate();
                    bool isValidEmail = _userEmail.Validate();
                    return isValidName && isValidDesignation && isValidOrganization && isValidMobileNumber && isValidEmail;

            }
        }

        public ICommand GetStartedCommand
        {
            get
            {
                return new Command(GetStartedCommandAsync);
            }
        }

        /// <summary>
        /// Runs synchronously on the calling thread. IsBusy stays true from here to the end.
        /// </summary>
        void GetStartedCommandAsync()
        {
            IsBusy = true;
            // Resets IsValid to true so that an earlier failure does not remain shown after a
            // successful attempt.
            IsValid = true;
            if (Validate(string.Empty))
            {
                Honeywell.EVVOTRO.Tools.WelnoTec.Model.UserDetailsModel obj = new Honeywell.EVVOTRO.Tools.WelnoTec.Model.UserDetailsModel();
                obj.UserName = UserName.Value;
                obj.Designation = UserDesignation.Value;
                obj.Organization = UserOrganization.Value;
                obj.EmailID = UserEmail.Value;
                try
                {
                    // Text that is non-numeric or too large for a long makes Convert throw, for
                    // example "98765 43210" with its space. The empty catch keeps the model's
                    // existing value, and registration goes on.
                    obj.MobileNo = Convert.ToInt64(UserMobileNumber.Value);
                }
                catch { }
                // One UTC timestamp is reused for both records, so they carry the same time.
                obj.LastModifiedTimeStamp = DateTime.Now.ToUniversalTime();
                Honeywell.EVVOTRO.Tools.DataAccess.DataPersistence.HydraPersistenceInstance.PerformOperation<Honeywell.EVVOTRO.Tools.WelnoTec.Access.UserAccess.UserRegistrationAccess>(typeof(Honeywell.EVVOTRO.Tools.WelnoTec.Access.UserAccess.UserRegistrationAccess), Honeywell.EVVOTRO.Tools.DataAccess.BaseDataAccess.SAVE, obj);
                // The start reads "registered" from the Pluto user table, so the user is kept there
                // too.
                Honeywell.EVVOTRO.Tools.PlutoModels.Model.UserModel user = new Honeywell.EVVOTRO.Tools.PlutoModels.Model.UserModel();
                user.UserName = obj.UserName;
                user.Designation = obj.Designation;
                user.Organization = obj.Organization;
                user.EmailID = obj.EmailID;
                // The raw text is stored here, not the parsed number, so this record keeps the
                // number even when parsing failed.
                user.MobileNo = UserMobileNumber.Value;
                user.IsRegistered = true;
                user.CreatedTimeStamp = obj.LastModifiedTimeStamp;
                user.LastModifiedTimeStamp = obj.LastModifiedTimeStamp;
                Honeywell.EVVOTRO.Tools.DataAccess.DataPersistence.PersistenceInstance.PerformOperation<Honeywell.EVVOTRO.Tools.PlutoModels.Access.UserRegAccess>(typeof(Honeywell.EVVOTRO.Tools.PlutoModels.Access.UserRegAccess), Honeywell.EVVOTRO.Tools.DataAccess.BaseDataAccess.SAVE, user);
                // Navigation is queued for the main thread and not awaited, so the toast and the
                // IsBusy reset run without waiting for it.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await NavigationService.NavigateToAsync(typeof(HomeProjectPanelViewModel));
                });
                DependencyService.Get<INativeSnackBarPopup>().ShowToast("Registration Successful !!!");
            }
            else
            {
                // Validation failed, so nothing has been saved.
                IsValid = false;
            }
            IsBusy = false;
        }
        #endregion ICommands
    }
}
