-- Seed of the OIDs the SNMP harvester polls (no code writes DiagRegisteredOIDs): standard MIB-2 system group.
-- config/Veltrano/DiagnosticService/DiagnosticService.db is made from this file (the other tables are added by
-- hbm2ddl.auto=update on first start):
--   rm -f DiagnosticService.db && python3 -c "import sqlite3;c=sqlite3.connect('DiagnosticService.db');c.executescript(open('seed/DiagRegisteredOIDs.sql').read());c.commit();c.execute('vacuum')"
CREATE TABLE "DiagRegisteredOIDs" ("ID" UNIQUEIDENTIFIER not null, "SnmpOID" TEXT, "Name" TEXT, "Description" TEXT, "IsCurrent" BOOL, "IsDefault" BOOL, primary key ("ID"));
INSERT INTO "DiagRegisteredOIDs" VALUES ('6d1c0a01-0000-4000-8000-000000000001', '1.3.6.1.2.1.1.1.0', 'sysDescr', 'A textual description of the entity', 1, 1);
INSERT INTO "DiagRegisteredOIDs" VALUES ('6d1c0a01-0000-4000-8000-000000000002', '1.3.6.1.2.1.1.2.0', 'sysObjectID', 'The vendor''s authoritative identification of the network management subsystem', 1, 1);
INSERT INTO "DiagRegisteredOIDs" VALUES ('6d1c0a01-0000-4000-8000-000000000003', '1.3.6.1.2.1.1.3.0', 'sysUpTime', 'Time since the network management portion of the system was last re-initialized', 1, 1);
INSERT INTO "DiagRegisteredOIDs" VALUES ('6d1c0a01-0000-4000-8000-000000000004', '1.3.6.1.2.1.1.4.0', 'sysContact', 'The contact person for this managed node', 1, 1);
INSERT INTO "DiagRegisteredOIDs" VALUES ('6d1c0a01-0000-4000-8000-000000000005', '1.3.6.1.2.1.1.5.0', 'sysName', 'An administratively-assigned name for this managed node', 1, 1);
INSERT INTO "DiagRegisteredOIDs" VALUES ('6d1c0a01-0000-4000-8000-000000000006', '1.3.6.1.2.1.1.6.0', 'sysLocation', 'The physical location of this node', 1, 1);
INSERT INTO "DiagRegisteredOIDs" VALUES ('6d1c0a01-0000-4000-8000-000000000007', '1.3.6.1.2.1.2.1.0', 'ifNumber', 'The number of network interfaces present on this system', 1, 1);
