/*
 * Sends a support mail over SMTP, optionally with one attached file. The body holds PC information
 * and option settings, followed by the caller's text. The recipient comes from the enum value, but
 * on certain development machines the mail is redirected to the internal developer address, and
 * that address always gets a blind copy. Server, port, TLS flag and account are read from
 * environment variables, each with a fallback. SendMail returns true after a successful send and
 * false after an SmtpException, which is logged and shown to the user; any other exception
 * propagates to the caller.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Mail;

using QuadaRix.Info;
using System.Net.Mime;
using System.IO;

namespace QuadaRix.Allgemein {
  class ClassSendMail {

    /// <summary>
    /// ProbeLizenz and Anforderung_Lizenz map to the license address. Logdateien,
    /// Nachricht_vom_Kunde and any value outside the four, such as a cast integer, map to the
    /// ticket address.
    /// </summary>
    public enum enumMailAdr { ProbeLizenz = 0, Logdateien, Anforderung_Lizenz, Nachricht_vom_Kunde };
    private const string kMAILADR_TALRIBEX = "zeitwirtschaft@vendor.example";
    private const string kMAILADR_TICKET = "ticket@vendor.example";
    private const string kMAILADR_GALNOLIO = "developer@vendor.example";

    /// <summary>
    /// Bereitet das Versenden einer E-Mail vor
    /// </summary>
    /// <param name="strSubject">Betreff</param>
    /// <param name="strBody">Inhalt der Mail</param>
    /// <param name="strPfadAnhang">Pfad und Datei die der Mail angehängt werden sollen</param>
    /// <param name="eMailTo">Empfänger = enum enumMailAdr</param>
    /// <param name="strEmailFrom">Mail zur Antwort an den Absender</param>
    /// <returns>true = Mail versandt; false = Fehler!</returns>
    public bool SendMail(string strSubject, string strBody, string strPfadAnhang, enumMailAdr eMailTo, string strEmailFrom = null) {
      string myEMAILTO = string.Empty;
      switch(eMailTo) {
        case enumMailAdr.Anforderung_Lizenz:
          myEMAILTO = kMAILADR_TALRIBEX;
          break;
        case enumMailAdr.Logdateien:
          myEMAILTO = kMAILADR_TICKET;
          break;
        case enumMailAdr.Nachricht_vom_Kunde:
          myEMAILTO = kMAILADR_TICKET;
          break;
        case enumMailAdr.ProbeLizenz:
          myEMAILTO = kMAILADR_TALRIBEX;
          break;
        default:
          myEMAILTO = kMAILADR_TICKET;
          break;
      }



      string myComputerName = Environment.MachineName;

      //-------------- BestätigungsMail zusammenstellen -----------------
      StringBuilder sbBody = new StringBuilder();
      ClassPC_Info myInfo = new ClassPC_Info();
      // Each info entry becomes one line with the name followed directly by the text, with nothing
      // inserted between them.
      foreach(ClassPC_Info.s_Pc_Info mysPcInfo in myInfo.getPC_Info()) {
        sbBody.Append(mysPcInfo.strInfoName).Append(mysPcInfo.strInfoText).Append(Environment.NewLine);
      }
      sbBody.Append(Environment.NewLine);

      //Optionseinstellungen
      foreach(ClassSettings.s_Optionen opt in ClassSettings.getOptionen()) {
        sbBody.Append(opt.strInfoName).Append(opt.strInfoText).Append(Environment.NewLine);
      }
      sbBody.Append(Environment.NewLine);
      // The caller's text comes last, after a blank line that separates it from the option list.
      sbBody.Append(strBody);//default-Mail fuer Zahlungsinfo, Rueckrufbestaetigung etc.

      try {
        MailAddress myEmailAddrFrom;
        // A null or empty sender falls back to the license address with a display name. A
        // malformed address makes MailAddress throw FormatException, which the SmtpException
        // handler below does not catch.
        if(string.IsNullOrEmpty(strEmailFrom)) {
          myEmailAddrFrom = new MailAddress(kMAILADR_TALRIBEX, "Vendor IT & Service");
        } else {
          myEmailAddrFrom = new MailAddress(strEmailFrom);
        }
        MailAddress emailAddrTo;

        // The machine name is checked against one prefix and two exact names. On those machines
        // the mail goes to the developer address, whatever eMailTo says.
        if(myComputerName.StartsWith("PCDEVA") || myComputerName.Equals("PCDEVB") || myComputerName.Equals("THINKPAD-DEV")) {
          emailAddrTo = new MailAddress(kMAILADR_GALNOLIO, "Test Support Vendor");
        } else {
          emailAddrTo = new MailAddress(myEMAILTO, "Support Vendor");
        }


        Attachment myAttachFile = null;
        MailMessage BestMail = new MailMessage(myEmailAddrFrom, emailAddrTo);
        BestMail.Subject = strSubject;
        BestMail.Body = sbBody.ToString();

        //Mail schicken an
        MailAddress intern = new MailAddress(kMAILADR_GALNOLIO);
        BestMail.Bcc.Add(intern); //Bcc= Blindkopie; Cc=Kopie

        BestMail.IsBodyHtml = false;
        BestMail.Priority = MailPriority.High;
        BestMail.SubjectEncoding = Encoding.UTF8;
        BestMail.BodyEncoding = Encoding.UTF8;

        //Mail von Anwender für Zeitnachweis
        if(!string.IsNullOrEmpty(strPfadAnhang)) {
          // The content type is picked by myGetMediaType from the file extension. Any exception
          // from creating the attachment is not caught below, since only SmtpException is handled.
          myAttachFile = new Attachment(strPfadAnhang, myGetMediaType(strPfadAnhang));
          BestMail.Attachments.Add(myAttachFile);
        }
        // Server, port, TLS choice and sender account come from the environment in a local run.
        // Port 587 with EnableSsl set means the connection is upgraded with STARTTLS before
        // credentials are sent.
        SmtpClient client = new SmtpClient(Environment.GetEnvironmentVariable("ZEITWIRTSCHAFT_SMTP_SERVER") ?? "smtp.1blu.de",
            int.Parse(Environment.GetEnvironmentVariable("ZEITWIRTSCHAFT_SMTP_PORT") ?? "587"));

        //Zugangs-Daten fuer Sender-Account
        System.Net.NetworkCredential basicCredential =
            new System.Net.NetworkCredential(Environment.GetEnvironmentVariable("ZEITWIRTSCHAFT_SMTP_USER") ?? "SMTP_USER",
                Environment.GetEnvironmentVariable("ZEITWIRTSCHAFT_SMTP_PASSWORD") ?? "SMTP_PASSWORD");//Emailaccount

        client.UseDefaultCredentials = false;
        client.Credentials = basicCredential;
        client.DeliveryMethod = SmtpDeliveryMethod.Network;
        // Like the port, this value is parsed strictly: bool.Parse accepts only true or false, in
        // any letter case, and anything else throws FormatException outside the handled exception
        // type.
        client.EnableSsl = bool.Parse(Environment.GetEnvironmentVariable("ZEITWIRTSCHAFT_SMTP_TLS") ?? "true");
        client.Send(BestMail);
        // Disposing the message also disposes its attachments, which releases the attached file.
        BestMail.Dispose();
        if(myAttachFile != null) {
          myAttachFile.Dispose();
        }
        return true;
      } catch(SmtpException myException) {
        ClassLogger.Log(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, myException.Message);
        ClassStaticMsg.doMessage(myException.Message, "Email nicht versandt!");
        if(myException.InnerException != null) {
          ClassLogger.Log(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, myException.InnerException.Message);
          ClassStaticMsg.doMessage(myException.InnerException.Message, "Unerwarteter Fehler");
        }
      }
      return false;
    }


    /// <summary>
    /// Ermittelt den Mime-Typ für eine Datei.
    /// </summary>
    /// <param name="strFullFileName">Dateipfad</param>
    /// <returns>Gibt das <see cref="ContentType" />-Objekt für den Datei-Typ zurück.</returns>
    private ContentType myGetMediaType(string strFullFileName) {
      // Maps the lowercased extension to a MIME type. Spreadsheet and Access files are sent as
      // generic binary, and an unlisted or empty extension, such as .docx or a name without a dot,
      // is labelled text/plain.
      switch(Path.GetExtension(strFullFileName).ToLower()) {
        case ".pdf":
          return new ContentType(MediaTypeNames.Application.Pdf);
        case ".xls":
        case ".xlsx":
        case ".mdb":
        case ".accdb":
          return new ContentType(MediaTypeNames.Application.Octet);
        case ".zip":
          return new ContentType(MediaTypeNames.Application.Zip);
        case ".rtf":
          return new ContentType(MediaTypeNames.Application.Rtf);
        case ".txt":
          return new ContentType(MediaTypeNames.Text.Plain);
        case ".gif":
          return new ContentType(MediaTypeNames.Image.Gif);
        case ".jpg":
        case ".jpeg":
          return new ContentType(MediaTypeNames.Image.Jpeg);
        case ".tiff":
          return new ContentType(MediaTypeNames.Image.Tiff);
        default:
          return new ContentType(MediaTypeNames.Text.Plain);
      }
    }
  }
}
