CREATE TRIGGER IF NOT EXISTS PanelModel_AfterDelete AFTER DELETE ON PanelModel
BEGIN
DELETE FROM ZoneModel WHERE PanelId = old.Id;
DELETE FROM TimerModel WHERE PanelId = old.Id;
DELETE FROM OnboardInputModel WHERE PanelId = old.Id;
DELETE FROM OnboardOutputModel WHERE PanelId = old.Id;
DELETE FROM RelayModel WHERE PanelId = old.Id;
DELETE FROM FanControlModel WHERE PanelId = old.Id;
DELETE FROM LogicZoneInputModel WHERE PanelId = old.Id;
DELETE FROM LogicZoneOutputModel WHERE PanelId = old.Id;
DELETE FROM LogicZoneModel WHERE PanelId = old.Id;
DELETE FROM PlutoEventDetails WHERE PanelID = old.Id;
END|
CREATE TRIGGER IF NOT EXISTS ZoneModel_AfterDelete AFTER DELETE ON ZoneModel
BEGIN
DELETE FROM ProgZoneMapModel WHERE ZoneID = old.Id;
END
