/*
 * Reads every contact from Outlook's default contacts folder through COM interop into a DataTable
 * whose columns come from ClassSqlOutlook.getDataTableEmpty. If the Outlook COM object cannot be
 * created, the OutlookSchnittstelle setting is switched off and the empty table is returned. Any
 * other error is logged, shown to the user and reported through bFehler, together with whatever
 * rows were read before it.
 */
using gh_lib;
using System;
using System.Data;
using System.Reflection;
using System.Runtime.InteropServices;

namespace QuadaRix.Outlook
{
	class ClassOutlookSchnittstelle
    {
		public DataTable doLoadKontakteInterop(out bool bFehler)
        {
			DataTable ret = null;

			try
			{
				bFehler = false;

				ClassSqlOutlook clSqlOut = new ClassSqlOutlook();
				
				// Starting from the empty schema lets the early failure paths below return a table
				// with the expected columns.
				ret = clSqlOut.getDataTableEmpty();

				// die Kontakte werden aus dem Outlook gelesen

				Microsoft.Office.Interop.Outlook.NameSpace nspace = null;

				try
				{
					// Creates the COM server registered under this CLSID and casts it to the
					// Outlook Application interface. A failure here is handled by the inner catch
					// below, not the outer one.
					Type outlookAppType = Marshal.GetTypeFromCLSID(new Guid("0006F03A-0000-0000-C000-000000000046"));
					object outlookAppAsObj = Activator.CreateInstance(outlookAppType);
					var outlookApp = (Microsoft.Office.Interop.Outlook.Application)outlookAppAsObj;
					nspace = outlookApp.Session;
				}
				catch (System.Exception ex)
				{
					string strOln = "Die Outlook-Einstellung wird deaktiviert";
					ClassLogger.Log( ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
					ClassFm clFm = new ClassFm();
					ClassStaticMsg.doMessage( clFm.myGetMsg(ClassFm.enumMsg.OutlookVerbindungFehlgeschlagen), strOln);
					bFehler = true;
					// Writing "0" switches the OutlookSchnittstelle setting off through
					// ClassSettings after the user has been told.
					ClassSettings.doSetValue( ClassSettings.enumSetting.OutlookSchnittstelle, "0");
					ClassLogger.Log( ToString(), MethodBase.GetCurrentMethod().Name, strOln);
					return ret;

				}
				string Profile = "Outlook";
				string PrivateStore = null;
				bool showDialog = true;
				bool newSession = false;
				// Logs on with the profile named "Outlook". showDialog true lets Outlook prompt
				// the user, and newSession false reuses an existing session.
				nspace.Logon(Profile, PrivateStore, showDialog, newSession);
								
				var controlsFolder = nspace.GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderContacts);

				// Outlook item collections are 1-based, so i starts at 1 and runs up to Count
				// inclusive.
				for (int i = 1; i <= controlsFolder.Items.Count; i++)
				{
					
					// The as-cast yields null for folder items that are not ContactItem, and those
					// items are skipped.
					Microsoft.Office.Interop.Outlook.ContactItem cont = controlsFolder.Items[i] as Microsoft.Office.Interop.Outlook.ContactItem;
					if (cont != null)
					{
						DataRow row = ret.NewRow();

						row["Email1Address"] = cont.Email1Address;
						row["Email2Address"] = cont.Email2Address;
						row["Email3Address"] = cont.Email3Address;

						// Outlook supplies no customer number, so this column stays DBNull.
						row["KndNr"]  = DBNull.Value;

						row["HomeTelephoneNumber"]= cont.HomeTelephoneNumber;
						row["HomeAddressPostalCode"] = cont.HomeAddressPostalCode;
						row["HomeAddressCity"] = cont.HomeAddressCity;
						row["HomeAddressStreet"] = cont.HomeAddressStreet;
						row["BusinessTelephoneNumber"] = cont.BusinessTelephoneNumber;
						row["BusinessAddressPostalCode"] = cont.BusinessAddressPostalCode;
						row["BusinessAddressCity"] = cont.BusinessAddressCity;
						row["BusinessAddressStreet"] = cont.BusinessAddressStreet;
						row["CompanyName"] = cont.CompanyName;
						row["FirstName"] = cont.FirstName;
						row["MiddleName"] = cont.MiddleName;
						row["LastName"] = cont.LastName;
						// AenderungAm holds the time of reading, not the contact's own
						// modification time.
						row["AenderungAm"] = DateTime.Now;

						ret.Rows.Add(row);
					}
				}

				if (ret.Rows.Count == 0)
				{
					ClassLogger.Log( ToString(), MethodBase.GetCurrentMethod().Name, "Keine Outlook-Kontakte gefunden.");
				}

				return ret;

			}
			catch (Exception ex)
			{
				ClassLogger.Log( ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
				if (ex.InnerException != null)
				{
					if (ex.InnerException.Message != null)
					{
						ClassLogger.Log(ToString(), MethodBase.GetCurrentMethod().Name, "InnerException:", ex.InnerException.Message);
					}
				}
				ClassStaticMsg.doMessage( ex.Message, "Unerwarteter Fehler");
				bFehler = true;
				return ret;
			}
        }
    }
}
