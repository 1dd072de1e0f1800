-- Web-Datenbank der Web-Zeitwirtschaft (MySQL/MariaDB-DDL), Stand DB_V5: die Umstellung auf
-- DB_V6 (ClassAlterMySqlTable, Einstellungen "Web-Datenbank aktualisieren") ergänzt StdZtl um
-- HZtDtVon und HZtDtBis und setzt die Version (Berechtigung 80006).
-- "Web-Zeitwirtschaft aktualisieren" leert und füllt TKnd, TAft, TMa, TGrp, TKst und StdZtl mit
-- den gleichnamigen Spalten der lokalen Tabellen; im Web erfasste Stunden kommen mit
-- DZtabgerufen = 0 in StdZtl und werden beim Abruf auf 1 gesetzt (die exportierten lokalen
-- Stunden tragen NULL und werden nicht abgerufen).
-- Jede Anweisung endet mit einem Semikolon am Zeilenende.
CREATE TABLE TKnd (KndNr INT NOT NULL PRIMARY KEY, KndNNm VARCHAR(100), KndVNm VARCHAR(100), KndStr VARCHAR(100), KndHsNr VARCHAR(20), KndPlz VARCHAR(10), KndOrt VARCHAR(100), KndTel1 VARCHAR(50), KndTel2 VARCHAR(50), KndFax VARCHAR(50), KndAnr VARCHAR(50), KndBAnr VARCHAR(100), KndBmk VARCHAR(255), KndZHd VARCHAR(100));
CREATE TABLE TAft (AftNr VARCHAR(50) NOT NULL PRIMARY KEY, AftDt DATETIME, AftKndNr INT, AftBz VARCHAR(255), AftSm DECIMAL(19,4), AftAbg DATETIME, AftBmk TEXT, AftSSt DOUBLE, AftPro VARCHAR(50), AftStL VARCHAR(10), AftAbgBericht DATETIME, AenderungAm DATETIME, HauptAftNr VARCHAR(50), JuengsteStdZtlDatum DATETIME);
CREATE TABLE TMa (MaNr INT NOT NULL PRIMARY KEY, MaAnr VARCHAR(50), MaNNm VARCHAR(100), MaVNm VARCHAR(100), MaStr VARCHAR(100), MaHsNr VARCHAR(20), MaPlz VARCHAR(10), MaOrt VARCHAR(100), MaTel1 VARCHAR(50), MaTel2 VARCHAR(50), MaFax VARCHAR(50), MaGebDt DATETIME, MaEinDt DATETIME, MaAusDt DATETIME, MaFkt DOUBLE, `MaÄndDt` DATETIME, MaStt VARCHAR(50), MaWAZ DOUBLE, MaMailadrHandwerker VARCHAR(50) NOT NULL DEFAULT '', MaWebBenutzer VARCHAR(3), MaWebPw VARCHAR(255) NOT NULL DEFAULT '', MaWebAdminKz VARCHAR(1));
CREATE TABLE TGrp (GrpNr INT NOT NULL PRIMARY KEY, GrpBez VARCHAR(100), GrpBsch VARCHAR(255), DZtabgerufen INT);
CREATE TABLE TKst (KstNr INT NOT NULL PRIMARY KEY, KstBez VARCHAR(100), KstBsch VARCHAR(255), KstGrp INT, KstEinzeln TINYINT UNSIGNED, DZtabgerufen INT);
CREATE TABLE StdZtl (ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY, HZtMaNr INT, DZtAftNr VARCHAR(50), DZtKstNr INT, DZtNtz VARCHAR(255), DZtStd FLOAT, DZtStdB FLOAT, HZtDt DATETIME, AenderungAm DATETIME, DZtabgerufen INT DEFAULT 0, DZtNameErfasser VARCHAR(50) NOT NULL DEFAULT '', DZtneu INT);
CREATE TABLE Berechtigung (ID INT NOT NULL PRIMARY KEY, IDD INT, Passwort VARCHAR(255), Anlage DATETIME);
-- Datenbankversion (Schlüssel 80006)
INSERT INTO Berechtigung (ID, IDD, Passwort, Anlage) VALUES (80006, 0, 'DB_V5', NOW());
