-- Hauptdatenbank der Zeitwirtschaft (Access/Jet-DDL), Stand vor der ersten Umstellung
-- (Datenbankversion ""): die Programmstart-Prüfung hebt sie über DB_V1 ... DB_V6 an.
-- Jede Anweisung endet mit einem Semikolon am Zeilenende.
CREATE TABLE TKnd (KndNr LONG NOT NULL PRIMARY KEY, KndNNm TEXT(100), KndVNm TEXT(100), KndStr TEXT(100), KndHsNr TEXT(20), KndPlz TEXT(10), KndOrt TEXT(100), KndTel1 TEXT(50), KndTel2 TEXT(50), KndFax TEXT(50), KndAnr TEXT(50), KndBAnr TEXT(100), KndBmk TEXT(255), KndZHd TEXT(100));
CREATE TABLE TAft (AftNr LONG NOT NULL PRIMARY KEY, AftDt DATETIME, AftKndNr LONG, AftBz TEXT(255), AftSm CURRENCY, AftAbg DATETIME, AftBmk MEMO, AftSSt DOUBLE, AftPro TEXT(50), AftStL TEXT(10));
CREATE TABLE TMa (MaNr LONG NOT NULL PRIMARY KEY, MaAnr TEXT(50), MaNNm TEXT(100), MaVNm TEXT(100), MaStr TEXT(100), MaHsNr TEXT(20), MaPlz TEXT(10), MaOrt TEXT(100), MaTel1 TEXT(50), MaTel2 TEXT(50), MaFax TEXT(50), MaGebDt DATETIME, MaEinDt DATETIME, MaAusDt DATETIME, MaFkt DOUBLE, MaÄndDt DATETIME, MaStt TEXT(50), MaWAZ DOUBLE);
CREATE TABLE TGrp (GrpNr LONG NOT NULL PRIMARY KEY, GrpBez TEXT(100), GrpBsch TEXT(255));
CREATE TABLE TKst (KstNr LONG NOT NULL PRIMARY KEY, KstBez TEXT(100), KstBsch TEXT(255), KstGrp LONG, KstEinzeln BYTE);
CREATE TABLE StdZtl (ID COUNTER PRIMARY KEY, HZtMaNr LONG, DZtAftNr LONG, DZtKstNr LONG, DZtNtz TEXT(255), DZtStd SINGLE, DZtStdB SINGLE, HZtDt DATETIME);
CREATE TABLE TStdZtlH (HZtNr COUNTER PRIMARY KEY, HZtMaNr LONG, HZtDt DATETIME, DatumDerAnlage DATETIME);
CREATE TABLE TStdZtlD (ID COUNTER PRIMARY KEY, DZtNr LONG, DZtAftNr LONG, DZtKstNr LONG, DZtNtz TEXT(255), DZtStd SINGLE, DZtStdB SINGLE);
CREATE TABLE Benutzer (Nr LONG NOT NULL PRIMARY KEY, Name TEXT(50), Passwort TEXT(50));
CREATE TABLE Rechte (Nr LONG NOT NULL PRIMARY KEY, Ben LONG, Rechte LONG);
CREATE TABLE Berechtigung (ID LONG NOT NULL PRIMARY KEY, IDD LONG, Passwort TEXT(255), Anlage DATETIME);
-- Datenbank-ID (Schlüssel 0) und Datenbankversion (Schlüssel 80006)
INSERT INTO Berechtigung (ID, IDD, Passwort, Anlage) VALUES (0, 0, 'ZWDB', Now());
INSERT INTO Berechtigung (ID, IDD, Passwort, Anlage) VALUES (80006, 0, '', Now());
-- eigene Firma (Kunde 0), bis zur Eingabe der eigenen Daten mit dem Platzhalter-Namen
INSERT INTO TKnd (KndNr, KndNNm, KndVNm, KndStr, KndHsNr, KndPlz, KndOrt, KndTel1, KndTel2, KndFax, KndAnr, KndBAnr, KndBmk, KndZHd) VALUES (0, 'Firmennamen,', ' ', ' ', ' ', ' ', ' ', ' ', ' ', ' ', ' ', ' ', ' ', ' ');
-- Auftrag 0 für die nicht auftragsbezogenen Stunden
INSERT INTO TAft (AftNr, AftDt, AftKndNr, AftBz, AftSm, AftAbg, AftBmk, AftSSt, AftPro, AftStL) VALUES (0, #12/31/1899#, 0, 'Unproduktive Zeiten', 0, #12/31/1899#, 'Erfassung aller nicht auftragsbezogenen Anwesenheits- und Abwesenheitsstunden', 0, ' ', '0');
