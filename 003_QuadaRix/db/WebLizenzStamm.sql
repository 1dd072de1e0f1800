-- Stammdatenbank der Web-Lizenzen beim Anbieter (MySQL/MariaDB-DDL): ClassExportWebLizenz
-- ersetzt hier die Zeilen eines Kunden (KndNr) durch die seiner lokalen Tabelle WebLizenz.
-- Jede Anweisung endet mit einem Semikolon am Zeilenende.
CREATE TABLE WebLizenz (KndNr INT, DBName VARCHAR(255), EmailHandwerker VARCHAR(255), SatzArt VARCHAR(1), DBBenutzer VARCHAR(255), DBPasswort VARCHAR(255), DBServerName VARCHAR(255), MaTrigger INT, AenderungAm DATETIME);
