/*
 * Keeps one lookup table that turns each enumMsg code into a German user message. The first
 * ClassFm constructed fills the static dictionary by calling myAddMsg once per code. Later
 * constructions only raise the static counter and return, so every instance shares that one table.
 * myGetMsg then reads the shared table by key. Because myGetMsg is an instance method, some
 * constructor has always run before a lookup can happen.
 */
using System;
using System.Collections.Generic;

namespace QuadaRix
{
   #region ClassFm

   /// <summary>
   /// Has no per-instance state, so every instance is only a handle onto the static dictionary.
   /// Creating more instances costs a counter increment and nothing else.
   /// </summary>
   class ClassFm
   {
      /// <summary>
      /// Counts constructor calls across the process. It is raised before the guard test, so the
      /// first call sees 1 and fills the table, and the second call sees 2 and returns. For
      /// example, three constructions leave it at 3 with the table loaded once.
      /// </summary>
      static short iStaticCnt = (short)0;  // StaticCounter

      /// <summary>
      /// Static, so one table serves all instances, and it is keyed by the enum code rather than by
      /// text. It is filled only through myAddMsg during the first constructor call, and nothing in
      /// this class clears it.
      /// </summary>
      static Dictionary<enumMsg, string> dict = new Dictionary<enumMsg, string>();
      /// <summary>
      /// Every member has an explicit number from 0 to 149, so each name stays tied to the same
      /// integer even if members are reordered. An integer cast to enumMsg that has no registered
      /// entry fails in myGetMsg.
      /// </summary>
      public enum enumMsg
      {
         /// <summary>
         /// Code 0 maps to the plain "OK" text rather than to an error message.
         /// </summary>
         Eingabe_ok = 0,
         Eingabe_falsch = 1,
         Benutzer_unbekannt = 2,
         Benutzer_existiert = 3,
         Benutzer_nicht_admin = 4,
         Passwort_falsch = 5,
         Passwort_zu_kurz = 6,
         Satz_vorhanden = 7,
         Satz_nicht_vorhanden = 8,
         Satz_angelegt = 9,
         Satz_angelegt_anzahl = 10,
         Satz_geaendert = 11,
         Satz_geaendert_anzahl = 12,
         KdNr_keineZahl = 13,
         Feld_nicht_numerisch = 14,
         Mussfeld = 15,
         Feld_zu_lang = 16,
         Kostenstelle_angelegt = 17,
         Kostenstelle_geaendert = 18,
         mehr_als_1_ort = 19,
         kunde_bereits_angelegt = 20,
         auftrag_bereits_angelegt = 21,
         stdZettel_vorhanden = 22,
         stdZettel_bereits_angelegt = 23,
         /// <summary>
         /// This member and the next have near-identical names but separate texts. This one is a
         /// short notice, while the next asks a yes/no question, so choosing the wrong code changes
         /// what the user is asked.
         /// </summary>
         stdZettel_mehrfach_angelegt = 24,
         stdZettel_mehrfach_angelegen = 25,
         keine_Aenderung = 26,
         adresse_unvollstaendig = 27,
         telefondaten_fehlen = 28,
         geburtsDatum_fehlt = 29,
         auftragsSumme_fehlt = 30,
         sollStd_fehlen = 31,
         auftragMussOffenBleiben = 32,
         zeileUnvollstaendig = 33,
         keinGueltigerAuftrag = 34,
         Auftrag_und_Kst_Mussfeld = 35,
         Auftrag_ist_geschlossen = 36,
         /// <summary>
         /// This member and the next are separate keys whose texts name opposite number ranges for
         /// the same kind of entry.
         /// </summary>
         Kostenstelle_nicht_produktiv = 37,
         Kostenstelle_produktiv = 38,
         Kunde_ohne_Auftrage = 39,
         Betrag_keineZahl = 40,
         Name_fehlt = 41,
         Email_versandt = 42,
         Email_versand_fehlgeschlagen = 43,
         Datensicherung_OK = 44,
         DatensicherungServer_OK = 45,
         Ruecksicherung_OK = 46,
         keine_Datei = 47,
         Framework4_fehlt = 48,
         Lizenz_passt_nicht_zur_DB = 49,
         Lizens_ok = 50,
         Lizenz_abgelaufen = 51,
         ProbeLizenz_abgelaufen = 52,
         Probelizenzierung_fehlgeschlagen = 53,
         Probelizenzierung_erfolgreich = 54,
         Lizenz_bereits_vorhanden = 55,
         Datenbank_Name_ungueltig = 56,
         Datenbanken_nicht_im_gleichen_ordner = 57,
         Datenbank_konfiguriert = 58,
         Fehler_beim_ini_schreiben = 59,
         Auftrag_nicht_vorhanden = 60,
         Auftrag_vorhanden = 61,
         Auftrag_umbenannt = 62,
         Kunde_nicht_vorhanden = 63,
         Kunde_vorhanden = 64,
         Kunde_0_nicht_umbenennen = 65,
         Auftrag_0_nicht_umbenennen = 66,
         Auftrag_bereits_abgerechnet = 67,
         Auftrag_abgerechnet = 68,
         Keine_Daten = 69,
         Stunden_loeschen = 70,
         Unproduktive_stunden = 71,
         Arbeitsgang_nicht_vorhanden = 72,
         Arbeitsgang_vorhanden = 73,
         Mitarbeiter_nicht_vorhanden = 74,
         Mitarbeiter_vorhanden = 75,
         Mitarbeiter_ausgeschieden = 76,
         Doppelt_eingegeben = 77,
         Kunde_umbenannt = 78,
         Keine_Datei_ausgewaehlt = 79,
         Ruecksicherung_nicht_lizenziert = 80,
         Funktion_nicht_lizenziert = 81,
         Uebertragene_Datei_aktivieren = 82,
         Datei_auswaehlen = 83,
         Lizenz_nicht_aktiv = 84,
         FTP_sichern_fragen = 85,
         Zu_viele_angemeldet = 86,
         eingaben_speichern = 87,
         eingaben_speichern_3 = 88,
         eigene_Daten_fehlen = 89,
         WAZ_fehlt = 90,
         Mitarbeiter_nicht_ausgewaehlt = 91,
         Datenbank_open_fehler = 92,
         Import_ok = 93,
         Import_nicht_ok = 94,
         Import_fehlerhaft = 95,
         Verbindung_ok = 96,
         Verbindung_nicht_ok = 97,
         SaveConnection = 98,
         AlterTabelleAuftrag = 99,
         AlterTabelleAuftrag_2 = 100,
         TabelleAuftragAltered = 101,
         TabelleUnterAuftragAltered = 102,
         StundenZuViel = 103,
         StundenPassendEingeben = 104,
         AuftDatumGroesserStdDatum = 105,
         DatumKorrigieren = 106,
         DatenbankManuellAnpassen = 107,
         SollStdNichtErlaubt = 108,
         SollStdDochErlaubt = 109,
         Komma_oder_Semikolon = 110,
         Datei_oeffnen = 111,
         Datenfehler = 112,
         Auftrag_nicht_geschlossen = 113,
         UnterAuftragBearbeiten = 114,
         KdNrDarfNichtGeaendertWerden = 115,
         LoeschenAbgDatumNichtErlaubt = 116,
         TrennzReserviert = 117,
         OberAuftrag_vorhanden = 118,
         OberAuftrag_nicht_vorhanden = 119,
         Nichts_selektiert = 120,
         Gespeichert = 121,
         Nicht_gespeichert = 122,
         nicht_freigegen = 123,
         Einstellungen_uebernommen = 124,
         keine_Schnittstelle = 125,
         WIA_Scanner_nicht_vorhanden = 126,
         OutlookVerbindungFehlgeschlagen = 127,
         OberAuftrag_hat_nur_abgerechnete_Auft = 128,
         DB4_Erweiterung = 129,
         Datenbank_nicht_kompatibel = 130,
         OberAuftrag_geloescht = 131,
         PgmVersionNeuer = 132,
         PgmVersionAelter = 133,
         Netzlaufwerk_offline = 134,
         Pfad_falsch = 135,
         IniDateiFehlt = 136,
         VersionsOrdnerFehlt = 137,
         LizenzAnfordern = 138,
         LizenzTalribexAnfordern = 139,
         TestDatenbank_fehler = 140,
         OberAuftrag_fehler = 141,
         WebQuadaRixInaktiv = 142, 
         WebUserAnzahlZuHoch = 143,
         EintragLoeschen = 144,
         WebAktualisiert = 145,
         WebExport_fehlerhaft = 146,
         Fehler_beim_Loeschen = 147,
         WebDbNichtAktualisiert = 148,
         /// <summary>
         /// Highest code, 149. A new code needs both a member here and a matching myAddMsg call in
         /// the constructor, or myGetMsg throws when asked for it.
         /// </summary>
         Zu_viele_MA_zum_Druck = 149
      }

      #region Constructor
      // ---------------------------------------------------------------
      //  Constructor ....
      // ---------------------------------------------------------------
      public ClassFm()   //  Constructor ...
      {
         // Klasse wird beim ersten aufrufen instanziiert
         iStaticCnt++;
         // Returns before any registration on every call after the first. Because the counter has
         // already been raised, a first call that throws part way leaves the table partly filled.
         // No later constructor retries the rest, so lookups of the missing codes then fail.
         if (iStaticCnt > 1) return;   // Verhindern Mehrfachaufruf

         // --- Anlegen der Fehlermeldungen ------------------------
         myAddMsg(enumMsg.Eingabe_ok, "OK");
         // Registration order does not affect lookups, but each code may be added only once. A
         // second Add for the same key makes myAddMsg throw, and the constructor stops at that
         // point.
         myAddMsg(enumMsg.Eingabe_falsch, "Ungültige Dateneingabe!");
         myAddMsg(enumMsg.Benutzer_unbekannt, "Benutzername unbekannt!");
         myAddMsg(enumMsg.Benutzer_existiert, "Benutzername existiert bereits!");
         myAddMsg(enumMsg.Benutzer_nicht_admin, "Bitte melden Sie sich als Admin an!");
         myAddMsg(enumMsg.Passwort_falsch, "Passwort falsch!");
         // The text ends mid-sentence with a trailing space, so it only reads fully once a caller
         // appends a value. myGetMsg returns it exactly as stored and adds nothing.
         myAddMsg(enumMsg.Passwort_zu_kurz, "Passwortlänge ist kleiner als ");
         // Several record texts in this group end with a trailing space, which the table keeps. A
         // caller that shows one of them on its own also shows that space.
         myAddMsg(enumMsg.Satz_vorhanden, "Datensatz bereits vorhanden ");
         myAddMsg(enumMsg.Satz_nicht_vorhanden, "Datensatz existiert nicht ");
         myAddMsg(enumMsg.Satz_angelegt, "Datensatz angelegt ");
         // Begins with a dash and ends with ": ", so on its own it is a fragment. The
         // changed-count text two lines below has the same form.
         myAddMsg(enumMsg.Satz_angelegt_anzahl, "- Angelegt: ");
         myAddMsg(enumMsg.Satz_geaendert, "Datensatz geändert ");
         myAddMsg(enumMsg.Satz_geaendert_anzahl, "- Geändert: ");
         myAddMsg(enumMsg.KdNr_keineZahl, "Kunden-Nr. muss eine Zahl > 0 sein ");
         myAddMsg(enumMsg.Feld_nicht_numerisch, "Eingabe nicht numerisch oder ungültig");
         myAddMsg(enumMsg.Mussfeld, "Mußfeld");
         myAddMsg(enumMsg.Feld_zu_lang, "Zu viele Zeichen");
         myAddMsg(enumMsg.Kostenstelle_angelegt, "Kostenstelle angelegt ");
         myAddMsg(enumMsg.Kostenstelle_geaendert, "Kostenstelle geändert ");
         myAddMsg(enumMsg.mehr_als_1_ort, "Hinweis: PLZ hat mehr als einen Ort");
         // Ends with "Kd-Nr. ", so the question is only complete once a number is appended after
         // the lookup.
         myAddMsg(enumMsg.kunde_bereits_angelegt, "Ist es in Ordnung, daß der Kundenname bereits existiert als Kd-Nr. ");
         myAddMsg(enumMsg.auftrag_bereits_angelegt, "Auftrag + Kostenstelle existiert bereits für diesen Mitarbeiter");
         myAddMsg(enumMsg.stdZettel_vorhanden, "Stundenzettel für dieses Datum bereits vorhanden !!!");
         myAddMsg(enumMsg.stdZettel_bereits_angelegt, "Stundenzettel für Auftrag/Kostenstelle existiert bereits. Wenn gewünscht bitte Stundenzettel ändern.");
         myAddMsg(enumMsg.stdZettel_mehrfach_angelegt, "Stundenzettel mehrfach angelegt");
         myAddMsg(enumMsg.stdZettel_mehrfach_angelegen, "Stundenzettel für das Datum bereits angelegt. Einen weiteren Stundenzettel für diesen Mitarbeiter anlegen?");
         // Ends with "Key: ", so the stored text stays incomplete until a key value is appended to
         // it.
         myAddMsg(enumMsg.keine_Aenderung, "Eine Änderung des Datensatzes konnte nicht durchgeführt werden. Key: ");
         myAddMsg(enumMsg.adresse_unvollstaendig, "Die Adresse ist unvollständig. Ist das in Ordnung?");
         myAddMsg(enumMsg.telefondaten_fehlen, "Die Telefondaten sind unvollständig. Ist das in Ordnung?");
         myAddMsg(enumMsg.geburtsDatum_fehlt, "Darf das Geburtsdatum fehlen?");
         myAddMsg(enumMsg.auftragsSumme_fehlt, "Darf die Auftragssumme fehlen?");
         myAddMsg(enumMsg.sollStd_fehlen, "Darf das Feld Soll-Stunden 0,00 Std. sein?");
         myAddMsg(enumMsg.auftragMussOffenBleiben, "Auftrags-Nr. 0 darf nicht geschlossen werden");
         myAddMsg(enumMsg.zeileUnvollstaendig, "Zeile unvollständig");
         myAddMsg(enumMsg.keinGueltigerAuftrag, "Die Eingabe wurde in der Datenbank nicht gefunden");
         myAddMsg(enumMsg.Auftrag_und_Kst_Mussfeld, "Auftrags-Nr. und Kostenstelle sind Mussfelder");
         myAddMsg(enumMsg.Auftrag_ist_geschlossen, "Auftrag ist geschlossen. Keine Änderungen erlaubt. ");
         // The ranges named in this text and the next one (>= 100 and 0 - 99) are only words here.
         // No check in this class enforces them.
         myAddMsg(enumMsg.Kostenstelle_nicht_produktiv, "Arbeitsgang nicht produktiv bzw. nicht >= 100");
         myAddMsg(enumMsg.Kostenstelle_produktiv, "Kostenstelle für diesen Auftrag nicht erlaubt. Muss 0 - 99 sein");
         myAddMsg(enumMsg.Kunde_ohne_Auftrage, "Für diese Kunden-Nr. gibt es keine offenen Aufträge");
         myAddMsg(enumMsg.Betrag_keineZahl, "Erlaubt sind Ziffern, Komma und 2 Nachkommastellen");
         myAddMsg(enumMsg.Name_fehlt, "Name fehlt");
         myAddMsg(enumMsg.Email_versandt, "Email erfolgreich verschickt!");
         myAddMsg(enumMsg.Email_versand_fehlgeschlagen, "FEHLER - Emailversand fehlgeschlagen!");
         // The spaced-out letters are stored exactly as written. The table applies no formatting
         // to this text or to any other.
         myAddMsg(enumMsg.Datensicherung_OK, "E R F O L G R E I C H  gesichert!");
         myAddMsg(enumMsg.DatensicherungServer_OK, "E R F O L G R E I C H  auf dem Server gesichert!");
         myAddMsg(enumMsg.Ruecksicherung_OK, "E R F O L G R E I C H E  Rücksicherung!");
         myAddMsg(enumMsg.keine_Datei, "Es wurde keine Datei zur Rücksicherung gewählt! ");
         myAddMsg(enumMsg.Framework4_fehlt, "Framework 4 fehlt auf dem Rechner! Muss installiert werden");
         myAddMsg(enumMsg.Lizenz_passt_nicht_zur_DB, "Der Lizenzschlüssel passt nicht zu der Datenbank");
         myAddMsg(enumMsg.Lizens_ok, "Die Registrierung war E R F O L G R E I C H !!!");
         myAddMsg(enumMsg.Lizenz_abgelaufen, "Lizenz abgelaufen. (Ggf. prüfen Sie Ihre Internetverbindung.) Bitte kontaktieren Sie TALRIBEX IT um eine Lizenz-Verlängerung zu bekommen.");
         myAddMsg(enumMsg.ProbeLizenz_abgelaufen, "Probe-Lizenz abgelaufen");
         myAddMsg(enumMsg.Probelizenzierung_fehlgeschlagen, "Probelizenzierung fehlgeschlagen");
         myAddMsg(enumMsg.Probelizenzierung_erfolgreich, "Probelizenzierung E R F O L G R E I C H !!! ");
         myAddMsg(enumMsg.Lizenz_bereits_vorhanden, "Lizenz bereits registriert. Neue Lizenz registrieren?");
         myAddMsg(enumMsg.Datenbank_Name_ungueltig, "Pfad der Datenbank falsch oder Datenbank wurde nicht gefunden.");
         myAddMsg(enumMsg.Datenbanken_nicht_im_gleichen_ordner, "Die Datenbanken müssen im gleichen Ordner liegen");
         myAddMsg(enumMsg.Datenbank_konfiguriert, "Änderung E R F O L G R E I C H durchgeführt !!!");
         myAddMsg(enumMsg.Fehler_beim_ini_schreiben, "Fehler bei der Erstellung der INI-Datei");
         myAddMsg(enumMsg.Auftrag_nicht_vorhanden, "Die Auftrags-Nr. existiert nicht ");
         myAddMsg(enumMsg.Auftrag_vorhanden, "Die Auftrags-Nr. ist bereits vorhanden ");
         myAddMsg(enumMsg.Auftrag_umbenannt, "Die Auftrags-Nr. wurde geändert");
         myAddMsg(enumMsg.Kunde_nicht_vorhanden, "Die Kunden-Nr. existiert nicht ");
         myAddMsg(enumMsg.Kunde_vorhanden, "Die Kunden-Nr. ist bereits vorhanden ");
         myAddMsg(enumMsg.Kunde_0_nicht_umbenennen, "Die Kunden-Nr. 0 darf nicht umbenannt werden");
         myAddMsg(enumMsg.Auftrag_0_nicht_umbenennen, "Auftrags-Nr. für unproduktive Zeiten darf nicht umbenannnt werden");
         myAddMsg(enumMsg.Auftrag_bereits_abgerechnet, " - Der Auftrag ist abgerechnet");
         // Environment.NewLine is evaluated when the constructor runs, so the line break in the
         // stored text matches the platform the program runs on. Other texts that concatenate
         // Environment.NewLine are built the same way.
         myAddMsg(enumMsg.Auftrag_abgerechnet, "Wenn der Auftrag geschlossen wird, kann der Auftrag nicht mehr geändert werden." + Environment.NewLine + "Unteraufträge können aber angelegt werden.");
         myAddMsg(enumMsg.Keine_Daten, "Keine Daten");
         myAddMsg(enumMsg.Stunden_loeschen, "Um Stunden zu löschen, müssen Sie Arbeitszeit 0 eingeben");
         // The $ inside this text is stored literally. myGetMsg performs no substitution, so any
         // replacement of it has to happen after the lookup.
         myAddMsg(enumMsg.Unproduktive_stunden, "Sie haben bei Auftrag $ unproduktive Zeiten erfasst. Dies ist nicht möglich. Durch klicken auf OK wird dies Automatisch der Auftragsnummer 0 zugewiesen.");
         myAddMsg(enumMsg.Arbeitsgang_nicht_vorhanden, "Arbeitsgang existiert nicht ");
         myAddMsg(enumMsg.Arbeitsgang_vorhanden, "Arbeitsgang bereits vorhanden ");
         myAddMsg(enumMsg.Mitarbeiter_nicht_vorhanden, "Mitarbeiter existiert nicht ");
         myAddMsg(enumMsg.Mitarbeiter_vorhanden, "Mitarbeiter bereits vorhanden ");
         myAddMsg(enumMsg.Mitarbeiter_ausgeschieden, "Mitarbeiter ist ausgeschieden");
         myAddMsg(enumMsg.Doppelt_eingegeben, "Auftrags-Nr., Arbeitsgang und Datum darf nur einmal eingegeben werden.");
         myAddMsg(enumMsg.Kunde_umbenannt, "Die Kunden-Nr. wurde geändert");
         myAddMsg(enumMsg.Keine_Datei_ausgewaehlt, "Es wurde keine Datei zum Herunterladen ausgewählt");
         myAddMsg(enumMsg.Ruecksicherung_nicht_lizenziert, "Die Funktion Rücksicherung ist nicht lizenziert");
         myAddMsg(enumMsg.Funktion_nicht_lizenziert, "Die ausgewählte Funktion steht nur der Testversion und Kunden die einen Wartungsvertrag abgeschlossen haben zur Verfügung. Bei Fragen kontaktieren Sie bitte die Firma");
         myAddMsg(enumMsg.Uebertragene_Datei_aktivieren, "Die Übertragung war erfolgreich! Möchten Sie die Datenbank jetzt aktivieren?");
         myAddMsg(enumMsg.Datei_auswaehlen, "Wählen Sie jetzt die Datenbank aus");
         myAddMsg(enumMsg.Lizenz_nicht_aktiv, "Die Lizenz ist noch nicht aktiv. Bitte TALRIBEX IT kontaktieren.");
         myAddMsg(enumMsg.FTP_sichern_fragen, "Möchten Sie jetzt auf dem Server sichern?");
         myAddMsg(enumMsg.Zu_viele_angemeldet, "Zu viele Benutzer angemeldet. Bitte TALRIBEX IT kontaktieren.");
         myAddMsg(enumMsg.eingaben_speichern, "Vor Datumswechsel die Daten zum Speichern übernehmen?");
         myAddMsg(enumMsg.eingaben_speichern_3, "ACHTUNG!!! Du hast vor dem Verlassen des Dialogs nicht gespeichert. " + Environment.NewLine + " Um zu Speichern bitte klicken -> ");
         myAddMsg(enumMsg.eigene_Daten_fehlen, "Um auf dem Server zu sichern, müssen Sie Kunden-Nr. 0  (Ihre Daten) pflegen.");
         myAddMsg(enumMsg.WAZ_fehlt, "Wochenarbeitszeit fehlt für den Mitarbeiter ");
         myAddMsg(enumMsg.Mitarbeiter_nicht_ausgewaehlt, "Bitte mindestens einen Mitarbeiter auswählen!");
         // Ends with "Datenbank: ", which leaves room for a database name to be appended by the
         // caller.
         myAddMsg(enumMsg.Datenbank_open_fehler, "Die Datenbank konnte nicht geöffnet werden. Datenbank: ");
         myAddMsg(enumMsg.Import_ok, "Import E R F O L G R E I C H durchgeführt !!!");
         myAddMsg(enumMsg.Import_nicht_ok, "FEHLER beim Import-Versuch  !!! Bitte die Verbindung prüfen bzw. den Connection-String.");
         myAddMsg(enumMsg.Import_fehlerhaft, "FEHLER beim Importieren !!!");
         myAddMsg(enumMsg.Verbindung_ok, "Verbindung E R F O L G R E I C H hergestellt !!!");
         myAddMsg(enumMsg.Verbindung_nicht_ok, "Verbindung NICHT erfolgreich !!!");
         myAddMsg(enumMsg.SaveConnection, "Soll der Connection String gespeichert werden?");
         myAddMsg(enumMsg.AlterTabelleAuftrag, "Von Ihrer Datenbank wird ein Backup erstellet. Anschließend wird Ihre Datenbank auf die mögliche Verwendung von alphanummerischen Auftragsnummern erweitert. Dies beeinflusst nicht ihre bisher erfassten Daten und auch nicht die in Zukunft zu erfassenden Daten");
         myAddMsg(enumMsg.AlterTabelleAuftrag_2, "Von Ihrer Datenbank wird ein Backup erstellet. Anschließend können Unteraufträge erstellt werden. Dies beeinflusst nicht ihre bisher erfassten Daten und auch nicht die in Zukunft zu erfassenden Daten");
         myAddMsg(enumMsg.TabelleAuftragAltered, "Änderung E R F O L G R E I C H durchgeführt !!! Die Auftrags-Nr. ist jetzt alphanumerisch.");
         myAddMsg(enumMsg.TabelleUnterAuftragAltered, "Unteraufträge können jetzt angelegt werden.");
         myAddMsg(enumMsg.StundenZuViel, "Dürfen die eingebene Stunden höher als die Tagesarbeitszeit sein ?");
         myAddMsg(enumMsg.StundenPassendEingeben, "Bitte geben Sie weniger Stunden ein oder passen Sie die Wochenarbeitszeit vom Mitarbeiter an.");
         myAddMsg(enumMsg.AuftDatumGroesserStdDatum, "Datum Stundenzettel muss >= Auftragsdatum sein.");
         myAddMsg(enumMsg.DatumKorrigieren, "Bitte Datum Stundenzettel oder Auftragsdatum korrigieren.");
         myAddMsg(enumMsg.DatenbankManuellAnpassen, "Eine automatische Umstellung der Datenbank war nicht möglich. Bitte manuell anpassen lassen.");
         myAddMsg(enumMsg.SollStdNichtErlaubt, "Dann bitte Soll-Stunden auf 0 setzen.");
         myAddMsg(enumMsg.SollStdDochErlaubt, "Bei Stundenlohn sind keine Soll-Stunden erlaubt. Soll-Stunden trotzdem erlauben?");
         myAddMsg(enumMsg.Komma_oder_Semikolon, "Sinnvoll wäre Komma oder Semikolon. Trotzdem speichern?");
         myAddMsg(enumMsg.Datei_oeffnen, "Möchten Sie die Datei öffnen?");
         myAddMsg(enumMsg.Datenfehler, "Datenfehler.");
         myAddMsg(enumMsg.Auftrag_nicht_geschlossen, "Unterauftrag kann nur angelegt werden wenn der Hauptauftrag und ggf. vorheriger Unterauftrag geschlossen ist.");
         myAddMsg(enumMsg.UnterAuftragBearbeiten, "Der Hauptauftrag ist bereits abgerechnet." + Environment.NewLine + "Bitte den aktuellen Unterauftrag bearbeiten.");
         myAddMsg(enumMsg.KdNrDarfNichtGeaendertWerden, "Kunden-Nr. darf nur im Hauptauftrag geändert werden.");
         myAddMsg(enumMsg.LoeschenAbgDatumNichtErlaubt, "Abrechnungsdatum darf nur für den aktuellen Unterauftrag gelöscht werden.");
         // The # character is only mentioned in the text. Nothing in this class tests input for
         // it.
         myAddMsg(enumMsg.TrennzReserviert, "Das Zeichen # ist für Unteraufträge reserviert.");
         myAddMsg(enumMsg.OberAuftrag_vorhanden, "Die Oberauftrags-Nr. ist bereits vorhanden.");
         myAddMsg(enumMsg.OberAuftrag_nicht_vorhanden, "Die Oberauftrags-Nr. existiert nicht.");
         myAddMsg(enumMsg.Nichts_selektiert, "Es wurde nichts selektiert. Bitte mindestens eine Zeile anklicken.");
         myAddMsg(enumMsg.Gespeichert, "Daten gespeichert.");
         myAddMsg(enumMsg.Nicht_gespeichert, "Die Daten wurden N I C H T gespeichert!!!!!");
         myAddMsg(enumMsg.nicht_freigegen, "Diese Funktion ist noch nicht freigegeben.");
         myAddMsg(enumMsg.Einstellungen_uebernommen, "OK - Die Pfadangaben wurden E R F O L G R E I C H übernommen !!! ");
         myAddMsg(enumMsg.keine_Schnittstelle, "Es ist keine externe Schnittstelle installiert.");
         myAddMsg(enumMsg.WIA_Scanner_nicht_vorhanden, "Es ist kein WIA-Scnanner vorhanden!");
         myAddMsg(enumMsg.OutlookVerbindungFehlgeschlagen, "Es konnte keine Verbindung mit Outlook hergestellt werden.");
         myAddMsg(enumMsg.OberAuftrag_hat_nur_abgerechnete_Auft, "Der Ober-Auftrag enthält nur abgerechnete Aufträge. Der Bericht wird nicht erstellt.");
         myAddMsg(enumMsg.DB4_Erweiterung, "Ihre Datenbank wird für neue Auswertungen vorbereitet. Dies kann einige Minuten dauern.");
         myAddMsg(enumMsg.Datenbank_nicht_kompatibel, "Ihre Programmversion V60-08 150922 ist mit der Datenbankversion nicht kompatibel. Bitte führen Sie ein Update an Ihrem PC durch um die Kompatibilität wieder herzustellen.");
         myAddMsg(enumMsg.OberAuftrag_geloescht, "Oberauftrag gelöscht");
         // This text and the next end with a colon, so the table holds only the lead-in. Any list
         // of machines has to be appended after the lookup.
         myAddMsg(enumMsg.PgmVersionNeuer, "Sie nutzen eine neuere Version der Zeitwirtschaft als andere PCs in Ihrem Netzwerk. Bitte führen Sie ein Update auf den anderen PCs durch. Es müssen noch folgende PCs auf den neuesten Stand gebracht werden:");
         myAddMsg(enumMsg.PgmVersionAelter, "Sie nutzen eine ältere Version der Zeitwirtschaft als andere PCs in Ihrem Netzwerk. Dies kann zu Inkonsistenzen in der Datenbank führen. Bitte führen Sie ein Update auf Ihrem PC durch. Es müssen noch folgende PCs auf den neuesten Stand gebracht werden:");
         // Ends with an uppercase lead-in and a colon. The drive path that would follow is not
         // part of the stored text.
         myAddMsg(enumMsg.Netzlaufwerk_offline, "Der Zugriff auf das Laufwerk/Netzlaufwerk, auf dem sich Ihre Datenbank befindet, ist fehlgeschlagen. Bitte prüfen Sie ob das Laufwerk/Netzlaufwerk verbunden ist. HIER DER PFAD ZUM LAUFWERK:");
         myAddMsg(enumMsg.Pfad_falsch, "Auf dem Ordner wo Ihrer Datenbank sich befinden soll, kann nicht zugegriffen werden!");
         myAddMsg(enumMsg.IniDateiFehlt, "Die INI-Datei konnte nicht gefunden werden. Bitte passen Sie im nachfolgenden Dialog die Einstellungen an, sodass eine INI - Datei erstellt werden kann.");
         myAddMsg(enumMsg.VersionsOrdnerFehlt, "Der Ordner 'updater' ist nicht vorhanden. Die Programm-Versions-Nr. könnte nicht ermittelt werden.");
         myAddMsg(enumMsg.LizenzAnfordern, "Die Testphase des Berichts ist abgelaufen. Bitte klicken Sie auf 'OK', um ein Angebot zu erhalten. Füllen Sie hierzu bitte das angezeigte Formular aus.");
         myAddMsg(enumMsg.LizenzTalribexAnfordern, "Bitte klicken Sie auf 'OK', um ein Angebot zu erhalten. Füllen Sie hierzu bitte das angezeigte Formular aus.");
         myAddMsg(enumMsg.TestDatenbank_fehler, "Die TestDatenbank fehlt.");
         myAddMsg(enumMsg.OberAuftrag_fehler, "FEHLER - Oberauftrag wurde nicht angelegt! Bitte Fehler melden.");
         myAddMsg(enumMsg.WebQuadaRixInaktiv, "Web-QuadaRix ist nicht aktiviert. Bitte kontaktieren Sie TALRIBEX IT.");
         myAddMsg(enumMsg.WebUserAnzahlZuHoch, "Die Anzahl WEB-Benutzer ist die Vereinbarung überschritten. Bitte kontaktieren Sie TALRIBEX IT.");
         myAddMsg(enumMsg.EintragLoeschen, "Bitte das Löschen bestätigen.");
         myAddMsg(enumMsg.WebAktualisiert, "Stammdaten im Web  E R F O L G R E I C H  aktualisiert!!! ");
         myAddMsg(enumMsg.WebExport_fehlerhaft, "FEHLER beim Exportieren !!!");
         myAddMsg(enumMsg.Fehler_beim_Loeschen, "FEHLER beim Löschen");
         myAddMsg(enumMsg.WebDbNichtAktualisiert, "FEHLER - Die Version der Web-Datenbank konnte nicht aktualisiert werden. Bitte kontaktieren Sie TALRIBEX IT.");
         // The limit of 10 appears only in the message. Nothing here counts how many entries were
         // selected.
         myAddMsg(enumMsg.Zu_viele_MA_zum_Druck, "Zum Drucken können bis zu 10 Mitarbeiter ausgewählt werden. Drucken?");
      }
      #endregion

      /// <summary>
      /// Adds one code/text pair to the shared table. Dictionary.Add rejects a key that is already
      /// present, so registering a code twice raises an error instead of overwriting the first
      /// text.
      /// </summary>
      private void myAddMsg(enumMsg uFm, string strFm)
      {
         try
         {
            // On success the pair stays in the static table for the life of the process. If uFm is
            // already present, Add throws ArgumentException, which the catch below turns into a
            // generic Exception.
            dict.Add(uFm, strFm);
         }
         catch (Exception ex)
         {
            // Rethrows as a plain Exception whose message carries the full ToString text of the
            // original, including its type and stack trace. The original is not attached as
            // InnerException, so a caller catching ArgumentException will not catch this.
            throw new Exception("ClassFehlermeldung() - Fehler beim Laden Fehlermeldungen" +
            Environment.NewLine + ex.ToString());
         }
      }

      /// <summary>
      /// Returns the registered text for a code by direct indexing. A code with no entry raises
      /// KeyNotFoundException instead of returning null or a default, so every code a caller uses
      /// must have a myAddMsg call in the constructor.
      /// </summary>
      public string myGetMsg(enumMsg eFm)
      {
         // Reads the static table, so the result is the same from whichever instance makes the
         // call.
         return dict[eFm];
      }

   }
   #endregion

}
