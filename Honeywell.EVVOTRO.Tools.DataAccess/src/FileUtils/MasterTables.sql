INSERT OR IGNORE INTO DeviceTypesModel (Id, DeviceType, IsDetector, IsModule) VALUES (1, 'Optical Smoke', 1, 0)|
INSERT OR IGNORE INTO DeviceTypesModel (Id, DeviceType, IsDetector, IsModule) VALUES (2, 'Heat Sensor', 1, 0)|
INSERT OR IGNORE INTO DeviceTypesModel (Id, DeviceType, IsDetector, IsModule) VALUES (3, 'Multi Sensor', 1, 0)|
INSERT OR IGNORE INTO DeviceTypesModel (Id, DeviceType, IsDetector, IsModule) VALUES (4, 'Ionisation Smoke', 1, 0)|
INSERT OR IGNORE INTO DeviceTypesModel (Id, DeviceType, IsDetector, IsModule) VALUES (5, 'Beam Sensor', 1, 0)|
INSERT OR IGNORE INTO DeviceTypesModel (Id, DeviceType, IsDetector, IsModule) VALUES (6, 'Duct Sensor', 1, 0)|
INSERT OR IGNORE INTO DeviceTypesModel (Id, DeviceType, IsDetector, IsModule) VALUES (7, 'Sounder', 0, 1)|
INSERT OR IGNORE INTO DeviceTypesModel (Id, DeviceType, IsDetector, IsModule) VALUES (8, 'Relay', 0, 1)|
INSERT OR IGNORE INTO DeviceTypesModel (Id, DeviceType, IsDetector, IsModule) VALUES (9, 'Control Module', 0, 1)|
INSERT OR IGNORE INTO DeviceTypesModel (Id, DeviceType, IsDetector, IsModule) VALUES (10, 'Call Point', 0, 1)|
INSERT OR IGNORE INTO DeviceTypesModel (Id, DeviceType, IsDetector, IsModule) VALUES (11, 'Zone Monitor', 0, 1)|
INSERT OR IGNORE INTO DeviceTypesModel (Id, DeviceType, IsDetector, IsModule) VALUES (12, 'Monitor Module', 0, 1)|
INSERT OR IGNORE INTO ProgZoneTypesModel (Id, ProgZoneType) VALUES (1, 'On')|
INSERT OR IGNORE INTO ProgZoneTypesModel (Id, ProgZoneType) VALUES (2, 'Pulse')|
INSERT OR IGNORE INTO ProgZoneTypesModel (Id, ProgZoneType) VALUES (3, 'Delayed')|
INSERT OR IGNORE INTO ProgZoneTypesModel (Id, ProgZoneType) VALUES (4, 'Coincidence')|
INSERT OR IGNORE INTO ProgZoneTypesModel (Id, ProgZoneType) VALUES (5, 'Coincidence x3')|
INSERT OR IGNORE INTO ProgZoneTypesModel (Id, ProgZoneType) VALUES (6, 'Off')
