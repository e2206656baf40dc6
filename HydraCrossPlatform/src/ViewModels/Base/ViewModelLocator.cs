/*
 * Acts as a hand-written service locator behind one static instance. It keeps two maps: one from a
 * requested type to a concrete type that is created anew on each resolve, and one from a type to a
 * single shared object. The constructor fills both maps. Resolve checks the shared-object map
 * first, then creates an instance through Activator, and otherwise returns default. ViewModelBase
 * takes its services from here, so these registrations must exist before any view model is
 * constructed.
 */
using System;
using System.Collections.Generic;
using HydraCrossPlatform.Navigation;
using HydraCrossPlatform.Services;
using HydraCrossPlatform.Services.Interfaces;

namespace HydraCrossPlatform.ViewModels.Base {
    public class ViewModelLocator {
        /// <summary>
        /// The static initializer runs the constructor once, the first time the class is used.
        /// </summary>
        private static readonly ViewModelLocator _instance = new ViewModelLocator();
        public static ViewModelLocator Instance {
            get { return _instance; }
        }

        readonly Unity.IUnityContainer _unityContainer;
        /// <summary>
        /// Maps a requested type to the type that gets instantiated. Add throws on a duplicate key,
        /// so each type can be registered only once.
        /// </summary>
        Dictionary<Type, Type> _container = new Dictionary<Type, Type>();
        /// <summary>
        /// Holds shared objects. The indexer overwrites an existing entry, so the last registration
        /// of a type wins.
        /// </summary>
        Dictionary<Type, object> _instanceContainer = new Dictionary<Type, object>();

        protected ViewModelLocator() {
            // If one registration throws, the ones after it are skipped, and Resolve returns
            // default for those types.
            try {
                Register<IDialogService, DialogService>();
                RegisterSingleton<INavigationService, NavigationService>();
                Register<ViewModels.UserRegistrationPageViewModel>();
                Register<ViewModels.HomeViewModel>();
                Register<ViewModels.WebPageViewModel>();
                Register<ViewModels.CreateJobSiteViewModel>();
                Register<ViewModels.NewConnectionPanelFoundViewModel>();
                Register<ViewModels.NewConnectionPanelFound2ViewModel>();
                Register<ViewModels.ListOfPanelsPageViewModel>();
                Register<ViewModels.CreateNewPanelPageViewModel>();
                Register<ViewModels.QuickConfigurePageViewModel>();
                Register<ViewModels.AddDevicesPageViewModel>();
                Register<ViewModels.PanelDetailsPageViewModel>();
                Register<ViewModels.PanelSettingsViewModel>();
                Register<ViewModels.CopyProjectSettingsPageViewModel>();
                Register<ViewModels.LabelDevicesViewModel>();
                Register<ViewModels.AddDevicesToLoopPageViewModel>();
                Register<ViewModels.AssignZonesToDevicesPageViewModel>();
                Register<ViewModels.SelectZonePageViewModel>();
                Register<ViewModels.FilterDeviceListPageViewModel>();
                Register<ViewModels.CreateOrEditDevicePageViewModel>();
                Register<ViewModels.AddZonePageViewModel>();
                Register<ViewModels.AddMoreDevicesViewModel>();
                Register<ViewModels.AddNewPatternPageViewModel>();
                Register<ViewModels.NewTimerPageViewModel>();
                Register<ViewModels.HelpPageViewModel>();
                Register<ViewModels.ContactUsPageViewModel>();
            } catch (Exception exception) {
                Xamarin.Forms.DependencyService.Get<Honeywell.EVVOTRO.Tools.Logger.DependencyServices.ILogger>().Error("ViewModelLocator", "ViewModelLocator exception: " + exception.StackTrace);
            }
        }

        public T Resolve<T>() {
            Type type = typeof(T);

            // The shared-object map is checked first, so a type registered both ways always
            // resolves to the shared object.
            if (_instanceContainer.ContainsKey(type))
                return (T)_instanceContainer[type];

            if (_container.ContainsKey(type))
                return (T)Activator.CreateInstance(_container[type]);

            // An unregistered type gives null for reference types rather than throwing.
            return default(T);
        }

        /// <summary>
        /// Creates one instance of every per-call type and discards each of them. NoOptimization
        /// turns off JIT optimization for this method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        public void WarmUpLocator() {
            foreach (var i in _container.Values) {
                var v = Activator.CreateInstance(i);
            }
        }

        /// <summary>
        /// Works like Resolve&lt;T&gt; for callers that only hold a Type, and returns null when the
        /// type is unregistered.
        /// </summary>
        public object Resolve(Type type) {
            if (_instanceContainer.ContainsKey(type))
                return _instanceContainer[type];

            if (_container.ContainsKey(type))
                return Activator.CreateInstance(_container[type]);

            return null;
        }

        /// <summary>
        /// T is inferred from the argument's static type, so the object is stored under its
        /// declared type.
        /// </summary>
        public void Register<T>(T instance) {
            _instanceContainer[typeof(T)] = instance;
        }

        public void Register<T>() {
            Register<T, T>();
        }

        public void Register<TInterface, T>() where T : TInterface {
            _container.Add(typeof(TInterface), typeof(T));
        }

        public void RegisterSingleton<TInterface, T>() where T : TInterface {
            // The object is created once at registration time, and every later resolve returns
            // that same object.
            _instanceContainer[typeof(TInterface)] = (TInterface)Activator.CreateInstance(typeof(T));
        }
    }
}
