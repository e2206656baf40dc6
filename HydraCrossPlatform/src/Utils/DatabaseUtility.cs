/*
 * Connects the app's view models to two persistence stores.
 * DataPersistence.HydraPersistenceInstance serves one panel family and
 * DataPersistence.PersistenceInstance serves the Pluto family; each call names an access class and
 * an operation string. Panel readers build PanelSiteViewModel trees by querying loops per panel,
 * then devices per loop, then resolving each device's zone into a label and a ZoneDetails object.
 * The private loop reader also writes zone rows and the device-zone link while it builds.
 * Overloads that take a PanelVariant send one variant to the Hydra methods and every other variant
 * to the Pluto store. The device-type master table is read once into a static field, and both type
 * getters group from it.
 */
#region Using directives

using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using HydraCrossPlatform.ViewModels.UIModels;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.DeviceAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.GeneralOptions;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.JobSite;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.LoopAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PanelAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PatternAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.QuickConfigAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.ZoneAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

#endregion Using directives

namespace HydraCrossPlatform.Utils
{
    /// <summary>
    /// Static helpers that route every read and write through DataPersistence.HydraPersistenceInstance,
    /// naming the access class and an operation string. Every wrapper logs the failure under TAG
    /// and then rethrows, so callers still see the original exception.
    /// </summary>
    public class DatabaseUtility
    {
        #region Private Members

        /// <summary>
        /// Tag passed to the logger in every catch block, so failures from any method here share
        /// one log source.
        /// </summary>
        private static string TAG = "DatabaseUtility";
        /// <summary>
        /// Cache for the device-type master table. GetAllMasterDeviceTableDetails fills it on first
        /// use, and no method here sets it back to null, so later edits to that table are not seen
        /// while the process runs.
        /// </summary>
        static List<BaseDataModel> allMasterDeviceTableDetails = null;

        #endregion Private Members

        #region DatabaseOperation

        /// <summary>
        /// Enumerator Have the different Database Operation (To be used when Performing Persistence Operations - for Single/list of Objects
        /// </summary>
        public enum DatabaseOperation
        {
            /// <summary>
            /// Members are turned into operation strings with ToString() in several methods, so
            /// each name must match an operation the access classes accept. For example,
            /// DatabaseOperation.Update becomes "Update".
            /// </summary>
            Save,
            Update,
            Delete,
            Get,
            GetAll
        }

        #endregion DatabaseOperation

        #region Pattern Operations

        /// <summary>
        /// Perform Update Operation on Pattern
        /// </summary>
        /// <param name="model"></param>
        public static void PerformPatternUpdateOperations(PatternDetailsModel model)
        {
            // Passes the fixed string "Update" and ignores any result the persistence layer
            // returns.
            try
            {
                DataPersistence.HydraPersistenceInstance.PerformOperation<PatternDeviceAccess>(typeof(PatternDeviceAccess), "Update", model);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "PerformPatternUpdateOperations failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Saves a pattern through PatternDeviceAccess with the fixed operation "Save". The result
        /// is unboxed with a direct cast, so a non-int result throws InvalidCastException, which is
        /// logged and rethrown.
        /// </summary>
        public static int PerformPatternSaveOperations(PatternDetailsModel model)
        {
            try
            {
                return (int)DataPersistence.HydraPersistenceInstance.PerformOperation<PatternDeviceAccess>(typeof(PatternDeviceAccess), "Save", model);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "PerformPatternSaveOperations failed", ex);
                throw;
            }
        }

        #endregion Pattern Operations

        #region QuickConfiguration

        /// <summary>
        /// Performs Database Operations on the Panel General Settings
        /// </summary>
        /// <param name="PanelGeneralSettings"></param>
        /// <param name="dbOperation"></param>
        /// <returns></returns>
        public static int PerformPanelGeneralSettingOperation(GeneralOptionsDataModel PanelGeneralSettings, DatabaseOperation dbOperation)
        {
            try
            {
                // The caller's enum value picks the operation, so a Get or GetAll passed here also
                // has its result cast to int.
                return (int)DataPersistence.HydraPersistenceInstance.PerformOperation<GeneralOptionsAccess>(typeof(GeneralOptionsAccess), dbOperation.ToString(), PanelGeneralSettings);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "PerformPanelGeneralSettingOperation failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Performed Database Operations based on the Quick Config Enabled/Disabled
        /// </summary>
        /// <param name="panelDetailsModel"></param>
        /// <param name="dbOperation"></param>
        /// <param name="isQuickConfig"></param>
        /// <returns></returns>
        public static async Task<int> PerformPanelDetailsOperation(PanelDetailsModel panelDetailsModel, DatabaseOperation dbOperation, bool isQuickConfig)
        {
            try
            {
                // The two access classes differ in shape. QuickConfigAccess returns a Task<int>
                // that is awaited, while PanelAccess returns a plain int. The await sits inside
                // the try, so a faulted task is logged here like a synchronous failure.
                if (isQuickConfig)
                {
                    return await (Task<int>)DataPersistence.HydraPersistenceInstance.PerformOperation<QuickConfigAccess>(typeof(QuickConfigAccess), dbOperation.ToString(), panelDetailsModel);
                }
                else
                {
                    // Direct cast, so a result that is not a boxed int throws InvalidCastException
                    // and reaches the catch.
                    return (int)DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess), dbOperation.ToString(), panelDetailsModel);
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "PerformPanelDetailsOperation failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Performs Database Operations on the Job Site
        /// </summary>
        /// <param name="jobsite"></param>
        /// <param name="dbOperation"></param>
        /// <returns></returns>
        public static int PerformJobSiteOperation(JobSiteModel jobsite, DatabaseOperation dbOperation)
        {
            try
            {
                // The enum name becomes the JobSiteAccess operation. The int result is whatever
                // that operation returns for the given model.
                return (int)DataPersistence.HydraPersistenceInstance.PerformOperation<JobSiteAccess>(typeof(JobSiteAccess), dbOperation.ToString(), jobsite);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "PerformJobSiteOperation failed", ex);
                throw;
            }
        }

        #endregion QuickConfiguration

        #region Panel UI Object

        /// <summary>
        /// Gets Updates Panel Details
        /// </summary>
        /// <param name="panelitem"></param>
        /// <returns></returns>
        internal static PanelSiteViewModel GetUpdatedPanelDetails(PanelDetailsModel panelitem)
        {
            try
            {
                // Copies the Hydra panel's own fields and keeps the model itself in
                // PanelHydraModel, so later edits can reach the stored object.
                PanelSiteViewModel panelSiteVM = new PanelSiteViewModel
                {
                    PanelHydraModel = panelitem,
                    jobSiteModel = panelitem.jobSiteModel,
                    AppVersion = panelitem.AppVersion,
                    CreatedTimeStamp = panelitem.CreatedTimeStamp,
                    NextServiceDate = panelitem.NextServiceDate,
                    NextServiceDateString = panelitem.NextServiceDate.ToString("MM/dd/yyyy"),
                    Id = panelitem.Id,
                    ISDeleted = panelitem.ISDeleted,
                    ISMigrated = panelitem.ISMigrated,
                };
                // A DateTime left at its default value has Year 1. Such a panel keeps
                // LastConnected and LastConnectedString unset instead of showing 01/01/0001.
                if (panelitem.LastConnected.Year != 1)
                {
                    panelSiteVM.LastConnected = panelitem.LastConnected;
                    panelSiteVM.LastConnectedString = panelitem.LastConnected.ToString("MM/dd/yyyy");
                }

                panelSiteVM.SerialNumber = panelitem.SerialNumber;
                panelSiteVM.PanelSerialNumber = panelitem.SerialNumber;
                panelSiteVM.PanelLocation = panelitem.PanelLocation;
                panelSiteVM.PanelName = panelitem.PanelName;
                panelSiteVM.ProjectID = panelitem.ProjectID;
                panelSiteVM.SerialNumber = panelitem.SerialNumber;
                panelSiteVM.LastModifiedTimeStamp = panelitem.LastModifiedTimeStamp;

                // A freshly built panel entry always starts unselected.
                panelSiteVM.IsPanelSelected = false;

                // Loops are looked up by the view model's Id, which was copied from the panel
                // model above.
                var loops = GetListOfLoops(panelSiteVM.Id);
                if (loops != null)
                {
                    // The device count and loop list are reset only when a loop list came back.
                    // When loops is null, ListofLoops keeps whatever value the view model had
                    // before this point.
                    panelSiteVM.NoOfDevices = 0;
                    panelSiteVM.ListofLoops = new ObservableCollection<LoopDetailsViewModel>();
                    foreach (LoopDetailsModel loop in loops)
                    {
                        // Devices are fetched per loop, so a panel with N loops costs N device
                        // queries, plus one zone query per device further down.
                        List<BaseDataModel> devices = GetListOfDevices(loop.Id);

                        LoopDetailsViewModel loopDetailsVM = new LoopDetailsViewModel
                        {
                            AppVersion = loop.AppVersion,
                            CreatedTimeStamp = loop.CreatedTimeStamp,
                            DevicesDetailsVisible = loop.DevicesDetailsVisible,
                            Id = loop.Id,
                            ISDeleted = loop.ISDeleted,
                            ISMigrated = loop.ISMigrated,
                            LastModifiedTimeStamp = loop.LastModifiedTimeStamp,
                            ListofDevices = new ObservableCollection<DeviceDetailsViewModel>(),
                            LoopName = loop.LoopName,
                            panelDetails = loop.panelDetails,
                            PanelID = loop.PanelID
                        };
                        // A loop whose device query returns null is not added at all. For example,
                        // with 3 loops where one device query returns null, ListofLoops holds 2
                        // loops and NumberOfLoops becomes 2.
                        if (devices != null)
                        {
                            // The foreach casts each BaseDataModel to DeviceDetailModel, so a row
                            // of any other type throws InvalidCastException and aborts the whole
                            // panel build.
                            foreach (DeviceDetailModel device in devices)
                            {
                                // The device pages find a device's loop by its name.
                                device.LoopDetails = loopDetailsVM;
                                DeviceDetailsViewModel deviceVM = new DeviceDetailsViewModel(device);
                                // Zone takes the description from the device's zone object as
                                // loaded. The next call replaces DeviceModel.ZoneDetails and
                                // FormattedZoneDescription from the stored zone but leaves Zone as
                                // set here.
                                deviceVM.Zone = (device.ZoneDetails != null ? device.ZoneDetails.ZoneDescription : "");
                                // Uses the two-argument overload, which looks the zone up by
                                // DeviceModel.ZoneID and falls back to the panel's zone number 1.
                                // It only reads the store.
                                UpdateSelectedDeviceFormattedZoneLabel(deviceVM, panelSiteVM.Id);
                                loopDetailsVM.ListofDevices.Add(deviceVM);
                            }
                            panelSiteVM.ListofLoops.Add(loopDetailsVM);
                            // Adds the count of rows returned for the loop. A list that held
                            // nothing counts 0 but still adds the loop.
                            panelSiteVM.NoOfDevices += devices.Count;
                        }
                    }
                }
                // NumberOfLoops is taken after the loop, so it counts only the loops added above.
                panelSiteVM.NumberOfLoops = panelSiteVM.ListofLoops.Count;

                // A GeneralOptionsID of 0 means no general settings are loaded, and
                // PanelGeneralSettings keeps its prior value.
                if (panelitem.GeneralOptionsID != 0)
                {
                    var panelGeneralSettings = GetPanelGeneralSettings(panelitem.GeneralOptionsID);
                    // The timers operation is passed GeneralOptionsID, not the panel's Id.
                    var allTimers = DataPersistence.HydraPersistenceInstance.PerformOperation<DetectionTimerAccessModel>(typeof(DetectionTimerAccessModel), "GetAllObjectsBasedonPanelID", panelitem.GeneralOptionsID) as List<BaseDataModel>;
                    panelSiteVM.PanelGeneralSettings = panelGeneralSettings as GeneralOptionsDataModel;
                    // Settings that are null or not a GeneralOptionsDataModel make the "as" cast
                    // yield null, and this line then throws NullReferenceException. ListofTimers
                    // is always replaced by a new list.
                    panelSiteVM.PanelGeneralSettings.ListofTimers = new List<DetectionTimerDetailsModel>();
                    // A null timer result makes this foreach throw NullReferenceException.
                    foreach (BaseDataModel timer in allTimers)
                    {
                        // The "as" cast adds null for any element that is not a
                        // DetectionTimerDetailsModel instead of throwing.
                        panelSiteVM.PanelGeneralSettings.ListofTimers.Add(timer as DetectionTimerDetailsModel);
                    }
                }

                return panelSiteVM;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "GetUpdatedPanelDetails failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets Updated Loop Details
        /// </summary>
        /// <param name="panelSiteVM"></param>
        /// <param name="loop"></param>
        /// <returns></returns>
        private static LoopDetailsViewModel GetUpdatedLoopDetails(PanelDetailsModel panelSiteVM, BaseDataModel loop)
        {
            try
            {
                // Unlike the panel builder, this takes the panel model directly and uses it as
                // both panelDetails and the source of PanelID.
                List<BaseDataModel> devices = GetListOfDevices(loop.Id);

                LoopDetailsViewModel loopDetailsVM = new LoopDetailsViewModel
                {
                    AppVersion = ((LoopDetailsModel)loop).AppVersion,
                    CreatedTimeStamp = ((LoopDetailsModel)loop).CreatedTimeStamp,
                    DevicesDetailsVisible = ((LoopDetailsModel)loop).DevicesDetailsVisible,
                    Id = ((LoopDetailsModel)loop).Id,
                    ISDeleted = ((LoopDetailsModel)loop).ISDeleted,
                    ISMigrated = ((LoopDetailsModel)loop).ISMigrated,
                    LastModifiedTimeStamp = ((LoopDetailsModel)loop).LastModifiedTimeStamp,
                    ListofDevices = new ObservableCollection<DeviceDetailsViewModel>(),
                    LoopName = ((LoopDetailsModel)loop).LoopName,
                    panelDetails = panelSiteVM,
                    PanelID = panelSiteVM.Id
                };
                // A null device list still returns the loop, with an empty ListofDevices.
                if (devices != null)
                {
                    foreach (BaseDataModel device in devices)
                    {
                        // Rows that are not DeviceDetailModel are skipped here, while the panel
                        // builder throws on them.
                        DeviceDetailModel detail = device as DeviceDetailModel;
                        if (detail != null)
                        {
                            // GetUpdatedDeviceVM fills ZoneDetails with a placeholder that holds
                            // only ZoneID when the device has none, so the zone step below always
                            // has an object to work on.
                            DeviceDetailsViewModel deviceDetailsVM = GetUpdatedDeviceVM(panelSiteVM, detail);
                            deviceDetailsVM.DeviceModel.LoopDetails = loopDetailsVM;
                            // The loop link and LoopID are set before the zone step, so any device
                            // write in that step sees the device already attached to this loop.
                            deviceDetailsVM.DeviceModel.LoopID = loopDetailsVM.Id;
                            // This step writes to the store. It updates or saves the zone row and
                            // then links the device to the zone, so building a loop view changes
                            // stored data.
                            UpdateSelectedZoneIDOnDevice(deviceDetailsVM, panelSiteVM.Id);
                            loopDetailsVM.ListofDevices.Add(deviceDetailsVM);
                        }
                    }
                }
                return loopDetailsVM;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "GetUpdatedLoopDetails failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the devices types supported by software
        /// </summary>
        /// <returns></returns>
        public static Dictionary<BaseType, List<string>> GetDeviceSensorType
        {
            get
            {
                // A new dictionary is built on every get, but from the cached master table, so
                // repeated reads cost no new query.
                Dictionary<BaseType, List<string>> GroupedSensorValues = new Dictionary<BaseType, List<string>> { };
                var allValues = GetAllMasterDeviceTableDetails();
                // An empty or missing master table gives an empty dictionary rather than null.
                if (allValues != null && allValues.Any())
                {
                    // The direct cast to MasterDeviceTypes throws InvalidCastException if the
                    // cached table holds any other row type.
                    var filteredData = allValues.Where(device => ((MasterDeviceTypes)device).DeviceCategory == DevCategory.Sensors);
                    if (filteredData != null && filteredData.Any())
                    {
                        foreach (var eachDev in filteredData)
                        {
                            // Rows with BaseType.UNASSIGNED are left out, so no UNASSIGNED key appears
                            // in the sensor grouping.
                            if (Enum.Parse<BaseType>(((MasterDeviceTypes)eachDev).BaseType) != BaseType.UNASSIGNED)
                            {
                                // Type names are grouped per base type without duplicates, in
                                // first-seen order. For example, rows (X, "a"), (X, "a") and (X,
                                // "b") give X → ["a", "b"].
                                if (!GroupedSensorValues.Keys.Contains(Enum.Parse<BaseType>(((MasterDeviceTypes)eachDev).BaseType)))
                                {
                                    GroupedSensorValues.Add(Enum.Parse<BaseType>(((MasterDeviceTypes)eachDev).BaseType), new List<string> { ((MasterDeviceTypes)eachDev).DType });
                                }
                                else if (!GroupedSensorValues[Enum.Parse<BaseType>(((MasterDeviceTypes)eachDev).BaseType)].Contains(((MasterDeviceTypes)eachDev).DType))
                                {
                                    GroupedSensorValues[Enum.Parse<BaseType>(((MasterDeviceTypes)eachDev).BaseType)].Add(((MasterDeviceTypes)eachDev).DType);
                                }
                            }
                        }
                    }
                }
                return GroupedSensorValues;
            }
        }

        /// <summary>
        /// Gets the list of device sensor types
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<string> GetDeviceSensorTypes()
        {
            // Flattens every group's list in the dictionary's enumeration order. Duplicates are
            // removed only within a base type, so a DType listed under two base types appears
            // twice.
            return ObservableCollectionUtil.ToObservableCollection(GetDeviceSensorType.Values.SelectMany(listOfvalues => listOfvalues, (listOfvalues, value) => value).ToList());
        }

        /// <summary>
        /// Gets the list of device module types
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<string> GetDeviceModuleTypes()
        {
            // Same flattening for modules, and the result starts with the "Choose Module Type"
            // placeholder from the UNASSIGNED group that the getter adds first.
            return ObservableCollectionUtil.ToObservableCollection(GetDeviceModuleType.Values.SelectMany(listOfValues => listOfValues, (listOfValues, value) => value).ToList());
        }

        /// <summary>
        /// Gets the Type of Module supported by software
        /// </summary>
        /// <returns></returns>
        public static Dictionary<BaseType, List<string>> GetDeviceModuleType
        {
            get
            {
                // Built on each get from the cached master table. Unlike the sensor grouping, this
                // one always has at least one key.
                Dictionary<BaseType, List<string>> GroupedModuleValues = new Dictionary<BaseType, List<string>> { };
                // The UNASSIGNED key holds only a placeholder entry. Because table rows with
                // BaseType.UNASSIGNED are skipped below, the placeholder stays alone under that key.
                GroupedModuleValues.Add(BaseType.UNASSIGNED, new List<string> { "Choose Module Type" });
                var allValues = GetAllMasterDeviceTableDetails();
                if (allValues != null && allValues.Any())
                {
                    // IO, input and output module categories are all grouped together; only the
                    // base type separates them.
                    var filteredData = allValues.Where(device => ((MasterDeviceTypes)device).DeviceCategory == DevCategory.IOModules ||
                    ((MasterDeviceTypes)device).DeviceCategory == DevCategory.InputModules ||
                    ((MasterDeviceTypes)device).DeviceCategory == DevCategory.OutputModules
                    );

                    if (filteredData != null && filteredData.Any())
                    {
                        foreach (var eachDev in filteredData)
                        {
                            // Enum.Parse throws ArgumentException for a BaseType string that is
                            // not a BaseType name.
                            if (Enum.Parse<BaseType>(((MasterDeviceTypes)eachDev).BaseType) != BaseType.UNASSIGNED)
                            {
                                // Each base type gets its distinct DType names in first-seen
                                // order, after the placeholder group.
                                if (!GroupedModuleValues.Keys.Contains(Enum.Parse<BaseType>(((MasterDeviceTypes)eachDev).BaseType)))
                                {
                                    GroupedModuleValues.Add(Enum.Parse<BaseType>(((MasterDeviceTypes)eachDev).BaseType), new List<string> { ((MasterDeviceTypes)eachDev).DType });
                                }
                                else if (!GroupedModuleValues[Enum.Parse<BaseType>(((MasterDeviceTypes)eachDev).BaseType)].Contains(((MasterDeviceTypes)eachDev).DType))
                                {
                                    GroupedModuleValues[Enum.Parse<BaseType>(((MasterDeviceTypes)eachDev).BaseType)].Add(((MasterDeviceTypes)eachDev).DType);
                                }
                            }
                        }
                    }
                }
                return GroupedModuleValues;
            }
        }

        /// <summary>
        /// Gets all Patterns
        /// </summary>
        /// <param name="panelID"></param>
        /// <returns></returns>
        public static List<BaseDataModel> GetAllPatterns(int panelID)
        {
            try
            {
                // The "as" cast returns null rather than throwing when the result is not a
                // List<BaseDataModel>.
                return DataPersistence.HydraPersistenceInstance.PerformOperation<PatternDeviceAccess>(typeof(PatternDeviceAccess), "GetPatternDevicesBasedonPanelID", panelID) as List<BaseDataModel>;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "GetAllPatterns failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets Updated Device
        /// </summary>
        /// <param name="panelSiteVM"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        public static DeviceDetailsViewModel GetUpdatedDeviceVM(PanelDetailsModel panelSiteVM, DeviceDetailModel device)
        {
            // Has no try block, so failures here reach the caller without being logged under TAG.
            DeviceDetailsViewModel deviceDetailsVM = new DeviceDetailsViewModel(device);

            deviceDetailsVM.BaseType = device.BaseType;
            deviceDetailsVM.DeviceDescription = device.Description;
            deviceDetailsVM.MDeviceType = device.DeviceType;
            // When the device has no zone object, a new ZoneDetailsModel holding only the device's
            // ZoneID is attached, so the two lines below always see a zone object.
            deviceDetailsVM.DeviceModel.ZoneDetails = (device.ZoneDetails != null ? device.ZoneDetails : new ZoneDetailsModel() { Id = device.ZoneID });
            deviceDetailsVM.Zone = (deviceDetailsVM.DeviceModel.ZoneDetails != null ? deviceDetailsVM.DeviceModel.ZoneDetails.ZoneDescription : "");

            // For the placeholder zone, the label comes from whatever ZoneNumber and
            // ZoneDescription a new ZoneDetailsModel carries.
            deviceDetailsVM.FormattedZoneDescription = FormatZoneDesciption(deviceDetailsVM.DeviceModel.ZoneDetails);
            return deviceDetailsVM;
        }

        /// <summary>
        /// Returns the Formatted String for Zone Labels
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static String FormatZoneDesciption(ZoneDetailsModel model)
        {
            // Builds the label from the zone number. ZoneNumber 3 with "Lobby" gives "Zone 3 |
            // Lobby". A blank description, or one equal to "Zone 3", gives "Zone 3" alone. A null
            // model throws NullReferenceException.
            String zoneTitle = "Zone " + model.ZoneNumber;
            if (string.IsNullOrWhiteSpace(model.ZoneDescription))
            {
                return zoneTitle;
            }
            else if (zoneTitle == model.ZoneDescription)
            {
                return zoneTitle;
            }
            return zoneTitle + " | " + model.ZoneDescription;
        }

        /// <summary>
        /// Gets Updated Zone Details
        /// </summary>
        /// <param name="zone"></param>
        /// <returns></returns>
        internal static ZoneDetailsViewModel GetUpdatedZoneDetailsVM(ZoneDetailsModel zone)
        {
            try
            {
                // Copies zone fields one by one into a new view model. ListOfDevices and
                // ListOfPatterns are assigned from the model as they are.
                ZoneDetailsViewModel zoneDetailsVM = new ZoneDetailsViewModel
                {
                    AppVersion = zone.AppVersion,
                    CreatedTimeStamp = zone.CreatedTimeStamp,
                    Id = zone.Id,
                    ISDeleted = zone.ISDeleted,
                    ISMigrated = zone.ISMigrated,
                    IsPatternModeEnabled = zone.IsPatternModeEnabled,
                    LastModifiedTimeStamp = zone.LastModifiedTimeStamp,
                    ListOfDevices = zone.ListOfDevices,
                    ListOfPatterns = zone.ListOfPatterns,
                    PanelID = zone.PanelID,
                    patternMode = zone.patternMode,
                    ZoneDescription = zone.ZoneDescription,
                    ZoneNumber = zone.ZoneNumber,
                };
                return zoneDetailsVM;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "GetUpdatedZoneDetailsVM failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Update ZoneID on Device, ZoneID gets updated in Database
        /// </summary>
        /// <param name="zoneID"></param>
        /// <param name="deviceID"></param>
        public static void UpdateDeviceZoneDetails(int zoneID, int deviceID)
        {
            try
            {
                // The operation takes the zone id first and the device id second, so the argument
                // order here must match UpdatewithZone.
                DataPersistence.HydraPersistenceInstance.PerformOperation<DeviceAccess>(typeof(DeviceAccess), "UpdatewithZone", zoneID, deviceID);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "UpdateDeviceZoneDetails failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Peforms Database Operation on Device Collection
        /// </summary>
        /// <param name="listOfDevices"></param>
        /// <param name="dbOperation"></param>
        /// <returns></returns>
        internal static int PerformDeviceCUDOperation(ref List<DeviceDetailsViewModel> listOfDevices, DatabaseOperation dbOperation)
        {
            try
            {
                // Stays 0 on every path, so callers get 0 whatever the operation did.
                int result = 0;
                List<DeviceDetailModel> listOfDeviceModels = new List<DeviceDetailModel>();
                foreach (DeviceDetailsViewModel device in listOfDevices)
                {
                    DeviceDetailModel model = new DeviceDetailModel();
                    // Every device's LastModifiedTimeStamp is set to the local time before the
                    // store is called, for deletes as well, and the caller's models keep that
                    // change even if the call fails.
                    device.DeviceModel.LastModifiedTimeStamp = DateTime.Now;
                    model = device.DeviceModel;

                    // The list holds the view models' own DeviceModel objects, so changes the
                    // access class makes to them are visible through the caller's view models.
                    listOfDeviceModels.Add(model);
                }
                // Only Delete, Update and Save reach the store. Get and GetAll fall through and do
                // nothing beyond the timestamp change above.
                if (dbOperation == DatabaseOperation.Delete)
                {
                    DataPersistence.HydraPersistenceInstance.PerformOperation<DeviceAccess>(typeof(DeviceAccess), "Delete", listOfDeviceModels);
                }
                else if (dbOperation == DatabaseOperation.Update)
                {
                    DataPersistence.HydraPersistenceInstance.PerformOperation<DeviceAccess>(typeof(DeviceAccess), "Update", listOfDeviceModels);
                }
                else if (dbOperation == DatabaseOperation.Save)
                {
                    // The save result is read as a list of the stored device models, presumably
                    // carrying their new Ids.
                    List<DeviceDetailModel> savedDevices = DataPersistence.HydraPersistenceInstance.PerformOperation<DeviceAccess>(typeof(DeviceAccess), "Save", listOfDeviceModels) as List<DeviceDetailModel>;
                    if (savedDevices != null)
                    {
                        // The caller's list is emptied in place and refilled below, so after a
                        // save it holds new view models, not the ones passed in.
                        listOfDevices.Clear();
                    }
                    foreach (var item in savedDevices)
                    {
                        // Each saved model must have LoopDetails set, since
                        // LoopDetails.panelDetails is read for every item to build its view model.
                        listOfDevices.Add(GetUpdatedDeviceVM(item.LoopDetails.panelDetails, item));
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "PerformDeviceCUDOperation failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Updates the Device Zone Details
        /// </summary>
        /// <param name="device"></param>
        /// <param name="panelID"></param>
        public static void UpdateZoneIDOnDevice(DeviceDetailsViewModel device, int panelID)
        {
            try
            {
                // Zones are matched by number within the panel, not by Id. A null zone list leaves
                // the device unchanged.
                List<BaseDataModel> listOfZones = GetAllZoneDetails(panelID);
                if (listOfZones == null)
                {
                    return;
                }
                // Reads device.DeviceModel.ZoneDetails.ZoneNumber, so the device must already
                // carry a zone object.
                var filteredzone = listOfZones.Where(zone => ((ZoneDetailsModel)zone).ZoneNumber == device.DeviceModel.ZoneDetails.ZoneNumber);

                if (filteredzone != null && filteredzone.ToList().Count > 0)
                {
                    // Takes the first zone with that number. For example, with panel zones
                    // numbered 1 (Id 10) and 2 (Id 11), a device in zone 2 gets Id 11 before the
                    // update.
                    int zoneId = filteredzone.ToList()[0].Id;
                    device.DeviceModel.ZoneDetails.Id = zoneId;
                    // Writes the device's zone object over the stored zone row, so a changed
                    // description on the device replaces the stored one. Whatever int the Update
                    // operation returns becomes the Id.
                    zoneId = UpdateZoneDetails(device.DeviceModel.ZoneDetails);
                    device.DeviceModel.ZoneDetails.Id = zoneId;
                    device.DeviceModel.ZoneID = zoneId;
                    device.FormattedZoneDescription = FormatZoneDesciption(device.DeviceModel.ZoneDetails);
                }
                else
                {
                    // No zone with that number exists in the panel, so the device's zone is saved
                    // as a new row. This path does not refresh FormattedZoneDescription.
                    int zoneId = SaveZoneDetails(device.DeviceModel.ZoneDetails);
                    device.DeviceModel.ZoneDetails.Id = zoneId;
                    device.DeviceModel.ZoneID = zoneId;
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "UpdateZoneIDOnDevice failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Updates the Selected DeviceZone Details
        /// </summary>
        /// <param name="device"></param>
        /// <param name="panelID"></param>
        public static void UpdateSelectedZoneIDOnDevice(DeviceDetailsViewModel device, int panelID)
        {
            try
            {
                // A ZoneID of 0 or below skips the lookup and is treated like a missing zone.
                BaseDataModel zone = device.DeviceModel.ZoneID > 0 ? GetZoneDetails(device.DeviceModel.ZoneID) : null;
                if (zone != null)
                {
                    int zoneId = zone.Id;
                    device.DeviceModel.ZoneDetails.Id = zoneId;
                    // The device's zone object is written over the stored zone, and the int
                    // returned by Update becomes the Id on both the zone object and the device.
                    zoneId = UpdateZoneDetails(device.DeviceModel.ZoneDetails);
                    device.DeviceModel.ZoneDetails.Id = zoneId;
                    device.DeviceModel.ZoneID = zoneId;
                    device.FormattedZoneDescription = FormatZoneDesciption(device.DeviceModel.ZoneDetails);
                }
                else
                {
                    // Both Ids are set to -1 before the save, so the save sees the zone as new.
                    device.DeviceModel.ZoneDetails.Id = -1;
                    device.DeviceModel.ZoneID = -1;
                    int zoneId = SaveZoneDetails(device.DeviceModel.ZoneDetails);
                    // ZoneDetails.Id is -1 going into the save, so a positive Id is kept only if
                    // the Save operation wrote one onto the model; otherwise the returned zoneId
                    // is used.
                    device.DeviceModel.ZoneDetails.Id = (device.DeviceModel.ZoneDetails.Id > 0 ? device.DeviceModel.ZoneDetails.Id : zoneId);
                    device.DeviceModel.ZoneID = device.DeviceModel.ZoneDetails.Id;
                }
                // Runs on both branches, so the device row is always relinked to the resolved zone
                // id, even when that id is not positive.
                UpdateDeviceZoneDetails(device.DeviceModel.ZoneID, device.DeviceModel.Id);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "UpdateSelectedZoneIDOnDevice failed", ex);
                throw;
            }
        }
        /// <summary>
        /// Save Zone Details
        /// </summary>
        /// <param name="zone"></param>
        /// <returns></returns>
        public static int SaveZoneDetails(ZoneDetailsModel zone)
        {
            try
            {
                // Returns the Save result as int, which UpdateZoneIDOnDevice and
                // UpdateSelectedZoneIDOnDevice store as the zone's Id.
                return (int)DataPersistence.HydraPersistenceInstance.PerformOperation<ZoneAccess>(typeof(ZoneAccess), "Save", zone);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "SaveZoneDetails failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Update Zone Details
        /// </summary>
        /// <param name="zone"></param>
        /// <returns></returns>
        public static int UpdateZoneDetails(ZoneDetailsModel zone)
        {
            try
            {
                // The Update result is returned as int, and callers use it as the zone's Id.
                return (int)DataPersistence.HydraPersistenceInstance.PerformOperation<ZoneAccess>(typeof(ZoneAccess), "Update", zone);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "UpdateZoneDetails failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets all Device Types.
        /// </summary>
        /// <returns></returns>
        internal static List<BaseDataModel> GetAllMasterDeviceTableDetails()
        {
            try
            {
                // Queries only while the cache is null. If the query returns null or a value that
                // is not a List<BaseDataModel>, the cache stays null and the next call queries
                // again.
                if (allMasterDeviceTableDetails == null)
                {
                    allMasterDeviceTableDetails = DataPersistence.HydraPersistenceInstance.PerformOperation<MasterDeviceTypeAccess>(typeof(MasterDeviceTypeAccess), BaseDataAccess.GET_ALL) as List<BaseDataModel>;
                }
                return allMasterDeviceTableDetails;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "GetAllMasterDeviceTableDetails failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets all Job Sites.
        /// </summary>
        /// <returns></returns>
        public static List<BaseDataModel> GetAllJobSites()
        {
            try
            {
                // Returns every job site, with the "as" cast giving null for an unexpected result
                // type.
                return DataPersistence.HydraPersistenceInstance.PerformOperation<JobSiteAccess>(typeof(JobSiteAccess), BaseDataAccess.GET_ALL) as List<BaseDataModel>;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "GetAllJobSites failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the Panel General Settings for the given General Options ID (For Quick Config - Panel)
        /// </summary>
        /// <param name="GeneralOptionsID"></param>
        /// <returns></returns>
        public static BaseDataModel GetPanelGeneralSettings(int GeneralOptionsID)
        {
            try
            {
                // Fetches one settings row by id. Callers cast the result to
                // GeneralOptionsDataModel themselves.
                return DataPersistence.HydraPersistenceInstance.PerformOperation<GeneralOptionsAccess>(typeof(GeneralOptionsAccess), BaseDataAccess.GET, GeneralOptionsID) as BaseDataModel;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "GetPanelGeneralSettings failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets all Panels which has reference to the Job Site.
        /// </summary>
        /// <param name="JobSiteID"></param>
        /// <returns></returns>
        public static List<BaseDataModel> GetListOfPanels(int JobSiteID)
        {
            try
            {
                // Panels are filtered by the job site id passed here.
                return DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess), "GetAllObjectsBasedonID", JobSiteID) as List<BaseDataModel>;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "GetListOfPanels failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets all Loops which has reference with the panel.
        /// </summary>
        /// <param name="PanelID"></param>
        /// <returns></returns>
        public static List<BaseDataModel> GetListOfLoops(int PanelID)
        {
            try
            {
                // Loops are filtered by panel id; GetUpdatedPanelDetails treats a null result as
                // "no loops".
                return DataPersistence.HydraPersistenceInstance.PerformOperation<LoopAccess>(typeof(LoopAccess), "GetAllObjectsBasedonPanelID", PanelID) as List<BaseDataModel>;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "GetListOfLoops failed", ex);
                throw;
            }
        }
        /// <summary>
        /// Gets all Devices which has references with the loopID.
        /// </summary>
        /// <param name="LoopID"></param>
        /// <returns></returns>
        public static List<BaseDataModel> GetListOfDevices(int LoopID)
        {
            try
            {
                // Devices are filtered by loop id; both panel builders check for a null result.
                return DataPersistence.HydraPersistenceInstance.PerformOperation<DeviceAccess>(typeof(DeviceAccess), "GetAllObjectsBasedonLoopID", LoopID) as List<BaseDataModel>;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "GetListOfDevices failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes the Actual Job Site
        /// </summary>
        /// <param name="JobSiteID"></param>
        public static void DeleteJobSite(int JobSiteID)
        {
            try
            {
                // Deletes by id only; this method does not remove the job site's panels.
                DataPersistence.HydraPersistenceInstance.PerformOperation<JobSiteAccess>(typeof(JobSiteAccess), BaseDataAccess.DELETE, JobSiteID);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "DeleteJobSite failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes Panel
        /// </summary>
        /// <param name="PanelID"></param>
        public static void DeletePanelDetails(int PanelID)
        {
            try
            {
                // Deletes by panel id in the Hydra store; the variant overload below routes here
                // for the Hydra family.
                DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess), BaseDataAccess.DELETE, PanelID);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "DeletePanelDetails failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets all Zones For Panel
        /// </summary>
        /// <param name="PanelID"></param>
        /// <returns></returns>
        public static List<BaseDataModel> GetAllZoneDetails(int PanelID)
        {
            try
            {
                // Returns the zones of one panel. The zone-label methods search this list by Id or
                // by ZoneNumber.
                return DataPersistence.HydraPersistenceInstance.PerformOperation<ZoneAccess>(typeof(ZoneAccess), "GetZonesforPanel", PanelID) as List<BaseDataModel>;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "GetAllZoneDetails failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets Actual Zone Object
        /// </summary>
        /// <param name="ZoneID"></param>
        /// <returns></returns>
        public static BaseDataModel GetZoneDetails(int ZoneID)
        {
            try
            {
                // Fetches by zone id. UpdateSelectedDeviceFormattedZoneLabel calls this even when
                // ZoneID is 0 or -1, so those ids must come back as null or non-BaseDataModel for
                // its fallback to run.
                return DataPersistence.HydraPersistenceInstance.PerformOperation<ZoneAccess>(typeof(ZoneAccess), "Get", ZoneID) as BaseDataModel;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "GetZoneDetails failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Updates Device Formatted Zone Label
        /// </summary>
        /// <param name="device"></param>
        /// <param name="panelID"></param>
        public static void UpdateDeviceFormattedZoneLabel(DeviceDetailsViewModel device, int panelID)
        {
            try
            {
                // Only reads the store; no zone or device row is written here. A device with no
                // zone object only gets the "Zone 1" label.
                if (device.DeviceModel.ZoneDetails != null)
                {
                    var zones = GetAllZoneDetails(panelID);
                    // A device whose ZoneID is not among the panel's zones is shown as "Zone 1"
                    // and given a new, unsaved zone object with number 1.
                    if ((zones == null || !zones.Any((zone) => zone.Id == device.DeviceModel.ZoneID)) || zones == null)
                    {
                        device.FormattedZoneDescription = "Zone 1";
                        device.DeviceModel.ZoneDetails = new ZoneDetailsModel() { ZoneNumber = 1, ZoneDescription = "Zone 1" };
                    }
                    else if (zones != null)
                    {
                        // Any() above already found a match, so FirstOrDefault returns a zone
                        // here.
                        var zone = zones.Where((zon) => zon.Id == device.DeviceModel.ZoneID).ToList().FirstOrDefault();
                        device.FormattedZoneDescription = FormatZoneDesciption(zone as ZoneDetailsModel);
                        // A new zone object replaces the device's old one and copies number and
                        // description from the stored zone under the device's ZoneID.
                        device.DeviceModel.ZoneDetails = new ZoneDetailsModel() { Id = device.DeviceModel.ZoneID, ZoneNumber = (zone as ZoneDetailsModel).ZoneNumber, ZoneDescription = (zone as ZoneDetailsModel).ZoneDescription };
                    }
                }
                else
                {
                    device.FormattedZoneDescription = "Zone 1";
                }
                if (device.DeviceModel.ZoneDetails != null)
                {
                    // PanelID is set on whichever zone object the device now holds, including the
                    // unsaved "Zone 1" placeholder.
                    device.DeviceModel.ZoneDetails.PanelID = panelID;
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "UpdateDeviceFormattedZoneLabel failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Updates the Actual Selected Device Zone Details.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="panelID"></param>
        public static void UpdateSelectedDeviceFormattedZoneLabel(DeviceDetailsViewModel device, int panelID)
        {
            try
            {
                // Looks the zone up by the device's ZoneID as it is, without the positive check
                // used elsewhere.
                var existingZone = GetZoneDetails(device.DeviceModel.ZoneID);

                if (existingZone != null)
                {
                    if (existingZone != null)
                    {
                        device.FormattedZoneDescription = FormatZoneDesciption(existingZone as ZoneDetailsModel);
                        // The device's zone object is replaced by a copy of the stored zone, keyed
                        // by the device's ZoneID.
                        device.DeviceModel.ZoneDetails = new ZoneDetailsModel() { ZoneNumber = (existingZone as ZoneDetailsModel).ZoneNumber, Id = device.DeviceModel.ZoneID, ZoneDescription = (existingZone as ZoneDetailsModel).ZoneDescription };
                    }
                }
                else
                {
                    // Fallback when the device's zone is not found. It uses the panel's zone
                    // number 1 if one exists, and the panel's zones are queried twice.
                    if (GetAllZoneDetails(panelID)?.Any(z => ((ZoneDetailsModel)z).ZoneNumber == 1) == true)
                    {
                        var zone = GetAllZoneDetails(panelID).Where(z => ((ZoneDetailsModel)z).ZoneNumber == 1).ToList()[0];
                        device.FormattedZoneDescription = FormatZoneDesciption(zone as ZoneDetailsModel);
                        // Only ZoneDetails points at zone 1. DeviceModel.ZoneID is left unchanged,
                        // so the device row still holds its old zone link.
                        device.DeviceModel.ZoneDetails = new ZoneDetailsModel() { ZoneNumber = 1, Id = zone.Id, ZoneDescription = ((ZoneDetailsModel)zone).ZoneDescription };
                    }
                }
                // If neither branch assigned ZoneDetails and the device came with no zone object,
                // the PanelID step is skipped.
                if (device.DeviceModel.ZoneDetails != null)
                {
                    device.DeviceModel.ZoneDetails.PanelID = panelID;
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "UpdateSelectedDeviceFormattedZoneLabel failed", ex);
                throw;
            }
        }

        #endregion Panel UI Object

        #region Pluto Panel UI Object

        /// <summary>
        /// Gets all Sites (projects) of the Pluto store, which also holds the sites of Hydra panels.
        /// </summary>
        /// <returns></returns>
        public static List<BaseDataModel> GetAllSites()
        {
            try
            {
                // Reads the Pluto store rather than the Hydra one.
                return DataPersistence.PersistenceInstance.PerformOperation<SiteDataAccess>(typeof(SiteDataAccess), BaseDataAccess.GET_ALL) as List<BaseDataModel>;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "GetAllSites failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets all Pluto Panels of the Site.
        /// </summary>
        /// <param name="SiteID"></param>
        /// <returns></returns>
        public static List<BaseDataModel> GetPlutoListOfPanels(int SiteID)
        {
            try
            {
                // Pluto panels are looked up by site id, which plays the part of the Hydra job
                // site id.
                return DataPersistence.PersistenceInstance.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), "GetPanelsBySiteId", SiteID) as List<BaseDataModel>;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "GetPlutoListOfPanels failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes the Panel from the store of its family.
        /// </summary>
        /// <param name="panel"></param>
        /// <param name="panelVariant"></param>
        public static void DeletePanelDetails(PanelSiteViewModel panel, PanelVariant panelVariant)
        {
            // Routing happens before the try block, so the Hydra path is logged by the Hydra
            // overload and not twice.
            if (panelVariant == PanelVariant.MorleyDXc)
            {
                DeletePanelDetails(panel.PanelHydraModel.Id);
                return;
            }
            try
            {
                // Deletes by the Pluto model's Id, so panel.PanelPlutoModel must be set for
                // non-Hydra variants.
                DataPersistence.PersistenceInstance.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), BaseDataAccess.DELETE, panel.PanelPlutoModel.Id);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "DeletePanelDetails failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets all Loops of the Pluto panel.
        /// </summary>
        /// <param name="panel"></param>
        /// <returns></returns>
        public static List<BaseDataModel> GetListOfLoops(PanelModel panel)
        {
            try
            {
                // Uses the Pluto model's Id and the Pluto loop access class.
                return DataPersistence.PersistenceInstance.PerformOperation<LoopDataAccess>(typeof(LoopDataAccess), "GetLoopsByPanelId", panel.Id) as List<BaseDataModel>;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "GetListOfLoops failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the detectors, then the modules, of a Pluto loop.
        /// </summary>
        /// <param name="loop"></param>
        /// <returns></returns>
        public static List<BaseDataModel> GetListOfDevices(BaseDataModel loop)
        {
            try
            {
                // Detectors come first, then modules, so positions in the result follow that
                // order, not device addresses.
                List<BaseDataModel> devices = new List<BaseDataModel>();
                // The direct cast throws InvalidCastException for a result of another type, and a
                // null result makes AddRange throw ArgumentNullException.
                devices.AddRange((List<DetectorsModel>)DataPersistence.PersistenceInstance.PerformOperation<DetectorsDataAccess>(typeof(DetectorsDataAccess), "GetDetectorsByLoopId", loop.Id));
                devices.AddRange((List<ModulesModel>)DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), "GetModulesByLoopId", loop.Id));
                return devices;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "GetListOfDevices failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the names of the Pluto device types that are modules.
        /// </summary>
        /// <returns></returns>
        public static List<string> GetPlutoDeviceModuleTypes()
        {
            try
            {
                var deviceTypes = DataPersistence.PersistenceInstance.PerformOperation<DeviceTypesDataAccess>(typeof(DeviceTypesDataAccess), BaseDataAccess.GET_ALL) as List<BaseDataModel>;
                // Keeps only types flagged IsModule and returns their DeviceType names. A null
                // table makes this throw NullReferenceException, which is logged.
                return deviceTypes.Where(type => ((DeviceTypesModel)type).IsModule).Select(type => ((DeviceTypesModel)type).DeviceType).ToList();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "GetPlutoDeviceModuleTypes failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the panel entry of a stored panel of either family.
        /// </summary>
        /// <param name="panelitem"></param>
        /// <returns></returns>
        internal static PanelSiteViewModel GetUpdatedPanelDetails(object panelitem)
        {
            // Picks the overload from the object's runtime type. Anything not a PanelModel is cast
            // to PanelDetailsModel, and that cast sits outside any try block here, so a wrong type
            // throws InvalidCastException without a log entry.
            return panelitem is PanelModel ? GetUpdatedPanelDetails((PanelModel)panelitem) : GetUpdatedPanelDetails((PanelDetailsModel)panelitem);
        }

        /// <summary>
        /// Gets the panel entry of a stored Pluto panel, with its loops and devices, as
        /// GetUpdatedPanelDetails does for a Hydra panel.
        /// </summary>
        /// <param name="panelitem"></param>
        /// <returns></returns>
        internal static PanelSiteViewModel GetUpdatedPanelDetails(PanelModel panelitem)
        {
            try
            {
                // The Pluto panel's Label is used as both panel name and site name. A panel with
                // no Site gets a null JobSiteName.
                PanelSiteViewModel panelSiteVM = new PanelSiteViewModel
                {
                    PanelPlutoModel = panelitem,
                    PanelName = panelitem.Label,
                    JobSiteName = panelitem.Site?.Label,
                    NextServiceDate = panelitem.NextServiceDate,
                    NextServiceDateString = panelitem.NextServiceDate.ToString("MM/dd/yyyy"),
                    LastModifiedTimeStamp = panelitem.LastModifiedDate,
                };
                // A LastConnected at the DateTime default (Year 1) is not shown.
                if (panelitem.LastConnected.Year != 1)
                {
                    panelSiteVM.LastConnected = panelitem.LastConnected;
                    panelSiteVM.LastConnectedString = panelitem.LastConnected.ToString("MM/dd/yyyy");
                }
                panelSiteVM.SerialNumber = panelitem.SerialNumber;
                panelSiteVM.PanelSerialNumber = panelitem.SerialNumber;

                var loops = GetListOfLoops(panelitem);
                if (loops != null)
                {
                    panelSiteVM.NoOfDevices = 0;
                    // Each loop row is cast to LoopModel, and ListofLoops is added to without
                    // being reset first.
                    foreach (LoopModel loop in loops)
                    {
                        LoopDetailsViewModel loopDetailsVM = new LoopDetailsViewModel(loop);
                        // Calls the BaseDataModel overload, which lists detectors before modules.
                        foreach (BaseDataModel device in GetListOfDevices(loop))
                        {
                            DeviceDetailsViewModel deviceVM = new DeviceDetailsViewModel(device);
                            // Passes the view model's own PanelTypeVariant, so zone lookups go to
                            // whichever store that variant selects.
                            UpdateSelectedDeviceFormattedZoneLabel(deviceVM, panelitem.Id, panelSiteVM.PanelTypeVariant);
                            loopDetailsVM.ListofDevices.Add(deviceVM);
                        }
                        // Unlike the Hydra builder, every loop is added, even one with no devices.
                        panelSiteVM.ListofLoops.Add(loopDetailsVM);
                        // The device count comes from the view models added, so it equals the
                        // total of every loop's ListofDevices.
                        panelSiteVM.NoOfDevices += loopDetailsVM.ListofDevices.Count;
                    }
                }
                panelSiteVM.NumberOfLoops = panelSiteVM.ListofLoops.Count;
                return panelSiteVM;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "GetUpdatedPanelDetails failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets all Zones of the panel, from the store of its family.
        /// </summary>
        /// <param name="PanelID"></param>
        /// <param name="panelVariant"></param>
        /// <returns></returns>
        public static List<BaseDataModel> GetAllZoneDetails(int PanelID, PanelVariant panelVariant)
        {
            // Routed before the try block, so the Hydra path logs through its own overload.
            if (panelVariant == PanelVariant.MorleyDXc)
            {
                return GetAllZoneDetails(PanelID);
            }
            try
            {
                // Pluto zones come from an operation keyed by panel id. A result that is not a
                // List<BaseDataModel> becomes null.
                return DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), "GetZonesByPanelIdApp", PanelID) as List<BaseDataModel>;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "GetAllZoneDetails failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the Formatted String for Pluto Zone Labels; a fan control's duct detector zone
        /// is marked as such.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="isDuctDetectorZone"></param>
        /// <returns></returns>
        public static String FormatZoneDesciption(ZoneModel model, bool isDuctDetectorZone)
        {
            // ZoneNumber 4 with "Stair" and isDuctDetectorZone true gives "Zone 4 | Stair (Duct
            // Detector Zone)". A description equal to "Zone 4" is not repeated.
            String zoneTitle = "Zone " + model.ZoneNumber;
            if (!string.IsNullOrWhiteSpace(model.ZoneDescription) && zoneTitle != model.ZoneDescription)
            {
                zoneTitle += " | " + model.ZoneDescription;
            }
            return isDuctDetectorZone ? zoneTitle + " (Duct Detector Zone)" : zoneTitle;
        }

        /// <summary>
        /// Updates the Selected Device Zone Details from the store of the panel's family. A Pluto
        /// device whose zone is not stored gets the given zone, else the panel's zone 1.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="panelID"></param>
        /// <param name="panelVariant"></param>
        /// <param name="defaultZone"></param>
        public static void UpdateSelectedDeviceFormattedZoneLabel(DeviceDetailsViewModel device, int panelID, PanelVariant panelVariant, BaseDataModel defaultZone = null)
        {
            if (panelVariant == PanelVariant.MorleyDXc)
            {
                UpdateSelectedDeviceFormattedZoneLabel(device, panelID);
                return;
            }
            try
            {
                // A non-empty DeviceAddress on the detector model marks a detector. Anything else
                // is treated as a module, and its zone id is read from the module model.
                bool isDetector = !string.IsNullOrEmpty(device.DetectorDeviceModel.DeviceAddress);
                int zoneID = isDetector ? device.DetectorDeviceModel.ZoneId : device.ModulesDeviceModel.ZoneId;
                // The zone is found in order: the stored zone by id, then defaultZone, then the
                // panel's zone number 1. The panel zones are queried only when defaultZone is
                // null. If that query returns null, FirstOrDefault throws ArgumentNullException.
                ZoneModel zone = DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), BaseDataAccess.GET, zoneID) as ZoneModel
                    ?? (defaultZone ?? GetAllZoneDetails(panelID, panelVariant).FirstOrDefault(z => ((ZoneModel)z).ZoneNumber == 1)) as ZoneModel;
                // With no zone found at any step, the device's label and zone object are left
                // unchanged.
                if (zone != null)
                {
                    device.FormattedZoneDescription = FormatZoneDesciption(zone, false);
                    // Sets PanelId on the zone object itself, so a defaultZone passed in by the
                    // caller is changed as well.
                    zone.PanelId = panelID;
                    if (isDetector)
                    {
                        device.DetectorDeviceModel.ZoneDetails = zone;
                    }
                    else
                    {
                        device.ModulesDeviceModel.ZoneDetails = zone;
                    }
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "UpdateSelectedDeviceFormattedZoneLabel failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Peforms Database Operation on Device Collection in the store of the panel's family;
        /// Pluto devices are saved, updated or deleted as detectors and modules.
        /// </summary>
        /// <param name="listOfDevices"></param>
        /// <param name="dbOperation"></param>
        /// <param name="panelVariant"></param>
        /// <returns></returns>
        internal static int PerformDeviceCUDOperation(ref List<DeviceDetailsViewModel> listOfDevices, DatabaseOperation dbOperation, PanelVariant panelVariant)
        {
            if (panelVariant == PanelVariant.MorleyDXc)
            {
                return PerformDeviceCUDOperation(ref listOfDevices, dbOperation);
            }
            try
            {
                // The access classes take typed lists: "Save", "UpdateList" and "Delete".
                string operation = dbOperation == DatabaseOperation.Update ? "UpdateList" : dbOperation.ToString();
                // Devices are split by which model has a DeviceAddress. A device with both set is
                // written twice, and one with neither is skipped.
                List<DetectorsModel> detectors = listOfDevices.Where(device => !string.IsNullOrEmpty(device.DetectorDeviceModel.DeviceAddress)).Select(device => device.DetectorDeviceModel).ToList();
                List<ModulesModel> modules = listOfDevices.Where(device => !string.IsNullOrEmpty(device.ModulesDeviceModel.DeviceAddress)).Select(device => device.ModulesDeviceModel).ToList();
                // Detectors are written first. If that call throws, modules are not touched, and
                // the catch logs and rethrows.
                DataPersistence.PersistenceInstance.PerformOperation<DetectorsDataAccess>(typeof(DetectorsDataAccess), operation, detectors);
                if (dbOperation == DatabaseOperation.Delete)
                {
                    // The app's delete takes an output module's programmable zones with it.
                    DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), "DeleteApp", new object[] { modules.Select(module => (object)module.Id).ToArray() });
                }
                else
                {
                    // Save and UpdateList receive the module models themselves; Get and GetAll
                    // pass their own names straight through.
                    DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), operation, modules);
                }
                // Always 0, matching what the Hydra overload returns.
                return 0;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "PerformDeviceCUDOperation failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Saves a Pluto Zone, or updates it when it is stored; returns its Id.
        /// </summary>
        /// <param name="zone"></param>
        /// <returns></returns>
        public static int SaveZoneDetails(ZoneModel zone)
        {
            try
            {
                // An Id above 0 marks a stored zone. It is updated and its own Id is returned. An
                // Id of 0 or below is saved as new, and the store's result is returned as int.
                if (zone.Id > 0)
                {
                    DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), BaseDataAccess.UPDATE, zone);
                    return zone.Id;
                }
                return (int)DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), BaseDataAccess.SAVE, zone);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error(TAG, "SaveZoneDetails failed", ex);
                throw;
            }
        }

        #endregion Pluto Panel UI Object
    }
}
