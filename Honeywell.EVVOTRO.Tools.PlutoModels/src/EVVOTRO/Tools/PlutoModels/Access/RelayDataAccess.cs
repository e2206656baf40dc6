/*
 * Loads, saves and updates relay rows, and builds the programmed-zone text that a relay shows for
 * each zone type. GetRelaysByPanelId reads the relays of one panel. For each relay it combines the
 * panel's zone list from ZoneDataAccess with the relay's zone mappings from ProgZoneDataAccess,
 * then writes comma-separated zone numbers or fixed status text into the five ProgZone properties.
 * These properties are filled in memory only and are not saved back.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using SQLite;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Access
{
    public class RelayDataAccess : BaseDataAccess
    {

        #region Public Methods

        /// <summary>
        /// Get Relay by id
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="modelId"></param>
        /// <returns></returns>
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            if (dbConnection != null)
            {
                // sqlite-net's Get looks up the primary key and throws when no row matches, so a
                // missing Id raises an error instead of returning null.
                return dbConnection.Get<RelayModel>(modelId);
            }
            return null;
        }

        /// <summary>
        /// Get All Relays
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <returns></returns>
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            // With no connection this returns an empty list rather than null. Otherwise every
            // relay row is added to the list as a base model.
            if (dbConnection != null)
            {
                var programs = new List<BaseDataModel>();

                IList<RelayModel> models = dbConnection.Table<RelayModel>().Select(v => v).ToList();

                foreach (RelayModel model in models)
                {
                    programs.Add(model);
                }

                return programs;
            }
            return new List<BaseDataModel>();
        }

        /// <summary>
        /// Save Relay
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public override int Save(SQLiteConnection dbConnection, BaseDataModel model)
        {
            // The transaction details are stamped on the model before the base save, so the
            // stamped values are written in the same save.
            BaseDataModel.SetTransactionDetails(model, TransactionType.Save);
            return base.Save(dbConnection, model);
        }

        /// <summary>
        /// Update Relay logic zone number
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="LogicZoneNumber"></param>
        /// <param name="Id"></param>
        /// <returns></returns>
        public int UpdateLogicZoneNumber(SQLiteConnection dbConnection, int LogicZoneNumber, int Id)
        {
            // The UPDATE runs through Query, and any rows it returns are ignored. The method
            // returns the Id it was given, not the number of rows changed.
            dbConnection.Query<OnboardOutputModel>("Update RelayModel set LogicZone_No=? where Id=?", LogicZoneNumber, Id);
            return Id;
        }

        /// <summary>
        /// Returns list of relay models according to passed panel id
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="panelId"></param>
        /// <returns></returns>
        public List<RelayModel> GetRelaysByPanelId(SQLiteConnection dbConnection, int panelId)
        {
            var relays = dbConnection.Table<RelayModel>().Where(e => e.PanelId == panelId).ToList();
            if (relays != null)
            {
                relays.ForEach(i =>
                {
                    ProgZoneDataAccess progZoneMap = new ProgZoneDataAccess();
                    ZoneDataAccess zoneDataAccess = new ZoneDataAccess();
                    // The panel's full zone list is fetched again for each relay. Its count is the
                    // yardstick for the "all zones" checks below.
                    var zonesList = zoneDataAccess.GetZonesByPanelIdTool(dbConnection, panelId);
                    List<ProgZoneMapModel> lstProgZones = progZoneMap.GetProgZoneByRelayId(dbConnection, i.Id);
                    var onCount = lstProgZones?.Where(m => m.ProgZoneTypeID == (int)ProgZoneType.ON)?.Count();
                    var offCount = lstProgZones?.Where(m => m.ProgZoneTypeID == (int)ProgZoneType.OFF)?.Count();
                    // Convert.ToInt32 turns a null count into 0. If the relay has no mappings, or
                    // its ON mappings match the panel's zone count (for example 12 ON rows on a
                    // 12-zone panel), ON shows "All Zones" and the other types show placeholder
                    // text.
                    if (Convert.ToInt32(onCount) == Convert.ToInt32(zonesList?.Count) || Convert.ToInt32(lstProgZones?.Count) == 0)
                    {
                        i.ProgZoneOn = "All Zones";
                        i.ProgZonePulse = "No Prog zones assigned";
                        i.ProgZoneDelay = "No Prog zones assigned";
                        i.ProgZoneCoincide = "No Prog zones assigned";
                        i.ProgZoneCoincide3 = "No Prog zones assigned";
                    }
                    else if (Convert.ToInt32(offCount) == Convert.ToInt32(zonesList?.Count))
                    {
                        i.ProgZoneOn = "No Prog zones assigned";
                        i.ProgZonePulse = "No Prog zones assigned";
                        i.ProgZoneDelay = "No Prog zones assigned";
                        i.ProgZoneCoincide = "No Prog zones assigned";
                        i.ProgZoneCoincide3 = "No Prog zones assigned";
                    }
                    else
                    {
                        // Each mapping of a type appends its zone's number to the relay's current
                        // text. When that text is null, the first number gets no leading
                        // separator. For example, ON mappings to zones numbered 3 and 7 give "3,
                        // 7".
                        lstProgZones.Where(mprog => mprog.ProgZoneTypeID == (int)ProgZoneType.ON).ToList().ForEach(l =>
                            {
                                i.ProgZoneOn = (i.ProgZoneOn == null ? "" : i.ProgZoneOn + ", ") + zonesList.FirstOrDefault(zone => zone.Id == l.ZoneID).ZoneNumber.ToString(CultureInfo.InvariantCulture);
                            });
                        lstProgZones.Where(mprog => mprog.ProgZoneTypeID == (int)ProgZoneType.PULSE).ToList().ForEach(l =>
                        {
                            i.ProgZonePulse = (i.ProgZonePulse == null ? "" : i.ProgZonePulse + ", ") + zonesList.FirstOrDefault(zone => zone.Id == l.ZoneID).ZoneNumber.ToString(CultureInfo.InvariantCulture);
                        });
                        lstProgZones.Where(mprog => mprog.ProgZoneTypeID == (int)ProgZoneType.DELAYED).ToList().ForEach(l =>
                        {
                            i.ProgZoneDelay = (i.ProgZoneDelay == null ? "" : i.ProgZoneDelay + ", ") + zonesList.FirstOrDefault(zone => zone.Id == l.ZoneID).ZoneNumber.ToString(CultureInfo.InvariantCulture);
                        });
                        lstProgZones.Where(mprog => mprog.ProgZoneTypeID == (int)ProgZoneType.COINCIDENCE).ToList().ForEach(l =>
                        {
                            i.ProgZoneCoincide = (i.ProgZoneCoincide == null ? "" : i.ProgZoneCoincide + ", ") + zonesList.FirstOrDefault(zone => zone.Id == l.ZoneID).ZoneNumber.ToString(CultureInfo.InvariantCulture);
                        });
                        lstProgZones.Where(mprog => mprog.ProgZoneTypeID == (int)ProgZoneType.COINCIDENCEX3).ToList().ForEach(l =>
                        {
                            i.ProgZoneCoincide3 = (i.ProgZoneCoincide3 == null ? "" : i.ProgZoneCoincide3 + ", ") + zonesList.FirstOrDefault(zone => zone.Id == l.ZoneID).ZoneNumber.ToString(CultureInfo.InvariantCulture);
                        });
                    }
                    // A type left null, meaning no mapping of that type was found in the listing
                    // branch, gets this prompt. The first two branches already set all five
                    // properties, so these lines change nothing for them.
                    i.ProgZoneOn = i.ProgZoneOn != null ? i.ProgZoneOn : "Assign to Prg Zone";
                    i.ProgZonePulse = i.ProgZonePulse != null ? i.ProgZonePulse : "Assign to Prg Zone";
                    i.ProgZoneDelay = i.ProgZoneDelay != null ? i.ProgZoneDelay : "Assign to Prg Zone";
                    i.ProgZoneCoincide = i.ProgZoneCoincide != null ? i.ProgZoneCoincide : "Assign to Prg Zone";
                    i.ProgZoneCoincide3 = i.ProgZoneCoincide3 != null ? i.ProgZoneCoincide3 : "Assign to Prg Zone";
                });
            }
            return relays;
        }

        #endregion
    }
}
