-- Postleitzahlen-Datenbank (Access/Jet-DDL); gefüllt über den Programmstart mit -plz
CREATE TABLE Postleitzahl (Plz TEXT(10), Ort TEXT(100), Land TEXT(50), Kreis TEXT(100));
CREATE INDEX PlzIdx ON Postleitzahl (Plz);
