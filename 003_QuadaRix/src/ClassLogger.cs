/*
 * Writes a text log for each run through one StreamWriter held in static fields. The first Log
 * call opens the file, and opening writes a header with machine and option details. While writing
 * that header it reads the start arguments to see whether the log switch was given. Close must run
 * last: it writes a footer and offers to mail the file. It then opens the file for the user if the
 * switch was given and deletes it if not.
 */
using System;
using System.IO;

using System.Text;
using System.Reflection;
using System.Windows;



using QuadaRix.Info;
using System.Collections.Generic;
using System.Diagnostics;
using QuadaRix.Allgemein;





namespace QuadaRix
{
	/// <summary>
	/// Description of Logger.
	/// </summary>
	class ClassLogger
	{
		static private string strLogFile;
		static private StreamWriter myWriter = null;
		static private bool bLoggingOn = false;
	
		/// <summary>
		/// Builds &lt;current dir&gt;\Log\&lt;timestamp&gt;-&lt;user&gt;-&lt;entry exe
		/// name&gt;.txt; any failure is swallowed and leaves the writer null.
		/// </summary>
		private static void Open()
		{
            try
			{
				string strLogDir = Path.Combine(Directory.GetCurrentDirectory(), "Log");
                DirectoryInfo dir = new DirectoryInfo(strLogDir);
				if(! dir.Exists)
				{
				    dir.Create();
				}
 
				StringBuilder sb = new StringBuilder(strLogDir);
				sb.Append(@"\");
				// The format puts day before month (yyyyddMM) and uses the 12-hour hh field.
				sb.Append(DateTime.Now.ToString("yyyyddMM'-'hhmmss").ToString());
				sb.Append("-");
				sb.Append(Environment.UserName);
				sb.Append("-");
				sb.Append(Path.GetFileName(Assembly.GetEntryAssembly().Location));
				sb.Append(".txt");
				strLogFile = sb.ToString();
				
				myWriter = File.AppendText(strLogFile);
				
				// strLogFile is already set at this point, so the Log calls inside LogStart write
				// directly instead of opening the file again.
				LogStart();
				
			}
						
			catch (System.Exception) 
			{
			}
		}

		public static void Log(string logMessage)
		{
			// Opening is lazy and is retried on later calls for as long as strLogFile is still
			// null.
			if(strLogFile == null)
			{
				Open();
			}
			
			try
			{ 
				myWriter.WriteLine("{0} {1} {2}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToShortDateString(), logMessage);
			}
			catch (System.Exception ex)
			{
				
				// Write errors, including a null writer, are shown only when the log switch was
				// given; otherwise they are dropped.
				if (bLoggingOn) 
				{
					MessageBox.Show(ex.Message, "Fehler beim Schreiben der Logdatei!");
				}
			}

		}
		/// <summary>
		/// Each message is written as its own timestamped line.
		/// </summary>
		public static void Log(string logMessage1, string logMessage2)
		{
			Log(logMessage1);
			Log(logMessage2);
		}
		
		public static void Log(string logMessage1, string logMessage2, string logMessage3)
		{
			Log(logMessage1);
			Log(logMessage2);
			Log(logMessage3);
		}
		
		public static void Log(string logMessage1, string logMessage2, string logMessage3, string logMessage4)
		{
			Log(logMessage1);
			Log(logMessage2);
			Log(logMessage3);
			Log(logMessage4);
		}
		
		private static void LogStart()
		{
			
			ClassPC_Info cPcInfo = new ClassPC_Info();
			List<ClassPC_Info.s_Pc_Info> lstPcInfo = cPcInfo.getPC_Info();
			
			try
			{
				myWriter.WriteLine("\r\n" + "-------------------------------");

				myWriter.Write("Log Start : ");
				myWriter.WriteLine("{0} {1}\r\n", DateTime.Now.ToLongTimeString(), DateTime.Now.ToShortDateString());


				string[] strArgumente = ClassTool.doReadStartParam();
				// Only the second start argument is checked; a shorter array throws, and the catch
				// then leaves logging off.
				if(strArgumente[1].Equals(ClassKonstanten.strArgumentLogdatei))
				{
				    bLoggingOn = true;
				} 
			}
						
			catch (Exception) 
			{
			}
			
			foreach(ClassPC_Info.s_Pc_Info stPcInfo in lstPcInfo)
			{
				Log(stPcInfo.strInfoName + stPcInfo.strInfoText);
			}
			
			Log("----- Optionen -----");
			List<ClassSettings.s_Optionen> lstDBoptionen = ClassSettings.getOptionen();
			foreach(ClassSettings.s_Optionen stDbOptionen in lstDBoptionen)
			{
				Log(stDbOptionen.strInfoName + stDbOptionen.strInfoText);
			}
			
			myWriter.WriteLine("\r\n");
		}

		private static void LogEnde()
		{
			try
			{
				myWriter.Write("\r\nLog End : ");
				myWriter.WriteLine("{0} {1}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToShortDateString());
				myWriter.WriteLine("-------------------------------");
			}
						
			catch (Exception) 
			{
			}
		}
		
		public static void Close()
		{
			try
			{
				if ( myWriter != null )
				{
					LogEnde();
					
					myWriter.Close();
					myWriter.Dispose();
					// Setting the writer to null makes a second Close do nothing.
					myWriter = null;
					
					// Logdatei an Support senden
					if (MessageBox.Show("Logdatei an Support senden?", "Frage", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes) 
					{
						ClassSendMail cSendMail = new ClassSendMail();
                        ClassFm iFm = new ClassFm();
						ClassSendMail.enumMailAdr mailAdr = ClassSendMail.enumMailAdr.Logdateien;
						
						if (cSendMail.SendMail("Logdatei vom Kunden", "Bitte Anhang öffnen", strLogFile, mailAdr, null))
						{
							ClassStaticMsg.doMessage(iFm.myGetMsg(ClassFm.enumMsg.Email_versandt), ClassKonstanten.strNachricht);
						}
						else
						{
							ClassStaticMsg.doMessage(iFm.myGetMsg(ClassFm.enumMsg.Email_versand_fehlgeschlagen), "Fehler");
						}
					}
					
					// Logdatei öffnen
					if (bLoggingOn && (MessageBox.Show("Logdatei öffnen?", "Frage", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)) 
					{
						Process.Start(strLogFile);
					}
					
					// Logdatei löschen
					if(! bLoggingOn)
					{
						// Without the log switch the file is removed after the optional mailing.
						File.Delete(strLogFile);
					}

				}
			}
						
			catch (Exception) 
			{
			}
			
		}
		
		/// <summary>
		/// Returns null before the first Log call.
		/// </summary>
		public static string getLogDateiname()
		{
			return strLogFile;
		}
		
		/// <summary>
		/// Reads until ReadLine returns null and echoes each line to the console; the reader is not
		/// closed here.
		/// </summary>
		public static void DumpLog(StreamReader r)
		{
		    
			string line;
			while((line = r.ReadLine()) != null)
			{
				Console.WriteLine(line);
			}
		}
	}
}
