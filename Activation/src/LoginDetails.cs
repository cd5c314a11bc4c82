/*
 * Keeps one set of login details (ID, password, names, security question and answer, guest and
 * password-required flags) in Login.xml under the user's application-data folder, in a subfolder
 * for each entry-assembly version. The constructor works out that folder and loads the file at
 * once. It writes a default guest file if none exists, and adds an IsPasswordRequired element to a
 * file that lacks one. Properties expose the loaded values as strings. Save rebuilds the whole
 * document from the fields and writes it through CloseFile, the same writer CreateDefault uses.
 */
using System;
using System.Xml.XPath;
using System.Xml;
using System.IO;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using ELROTIA.Interfaces;
namespace ELROTIA.Components.Authenticate
{
	public class LoginDetails
	{
		#region Member Variables

		/// <summary>
		/// Every field starts empty, and any element missing from the file also loads as an empty
		/// string.
		/// </summary>
		private string userName=String.Empty;
		private string password=String.Empty;
		private string firstName=String.Empty;
		private string lastName=String.Empty;
		private string initials=String.Empty;		
		private string location=String.Empty;
		private string question=String.Empty;
		private string answer=String.Empty;
		private string isguest=String.Empty;
		private string authInfo=String.Empty;
		private string ispasswordreq = String.Empty;

		private const string FILENAME = "Login.xml";		
		/// <summary>
		/// Set once in the constructor and used for both reading and writing, so each assembly
		/// version reads and writes only its own file.
		/// </summary>
		readonly string FOLDERPATH;		
		/// <summary>
		/// Rebuilt from scratch by CreateDefault and Save. The XML declaration must be appended
		/// before the root, because WriteXmlValue appends under child index 1.
		/// </summary>
		private XmlDocument m_document;
		#endregion		
		#region Public Proeprties
		public string UserName
		{
			set{userName = value;}
			get{return userName;}
		}
		public string AuthInfo
		{
            set { authInfo = value; }
			get{return authInfo;}
		}
		public string Password
		{
			set{password = value;}
			get{return password;}
		}
		public string FirstName
		{
			set{firstName = value;}
			get{return firstName;}
		}
		public string LastName
		{
			set{lastName = value;}
			get{return lastName;}
		}
		public string Initials
		{
			set{initials = value;}
			get{return initials;}
		}
		public string Location
		{
			set{location = value;}
			get{return location;}
		}
		public string Question
		{
			set{question = value;}
			get{return question;}
		}
		public string Answer
		{
			set{answer = value;}
			get{return answer;}
		}
		public string IsGuest
		{
			set{isguest = value;}
			get{return isguest;}
		}
		public string IsPasswordReq
		{
			set{ispasswordreq = value;}
			get{return ispasswordreq;}
		}
		#endregion
		/// <summary>
		/// Stays null after CreateDefault; LoadLoginInfo relies on that to know the new file still
		/// has to be read.
		/// </summary>
		private XPathDocument doc = null;
		public LoginDetails()
		{
			string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			
			appDataPath = System.IO.Path.Combine(appDataPath, "The Unscrambler X");
			string version = Assembly.GetEntryAssembly().GetName().Version.ToString();
			appDataPath = System.IO.Path.Combine(appDataPath, version);
			
			FOLDERPATH = appDataPath;
			// Loading happens in the constructor, so constructing an instance can create or
			// rewrite the file on disk.
			LoadLoginInfo();
		}

		#region Load Helpers
		/// <summary>
		/// Returns the value of the first node the XPath selects, or an empty string when nothing
		/// matches; it never returns null.
		/// </summary>
		private string GetValueFromXml(XPathNavigator nav, string npath)
		{
			string value = String.Empty;
			XPathExpression nexpr = nav.Compile(npath);
			XPathNavigator nnav = nav.SelectSingleNode(nexpr);
			if(nnav !=null)
				value = nnav.Value;
			return value;
		}

		private void LoadLoginInfo()
		{
			string pathToFile = System.IO.Path.Combine(FOLDERPATH, FILENAME);
			XPathNavigator nav =null;				
			bool isPasswordReqExists = false;
			// A missing file is written with guest defaults, then read by the reload block below
			// because doc is still null.
			if(!File.Exists(pathToFile))
			{
				// The file must exists with Guest user
				CreateDefault();
			}
			else
			{
				doc = new XPathDocument(pathToFile); 
				nav = doc.CreateNavigator();
				ispasswordreq = GetValueFromXml(nav, "/LoginInfo/IsPasswordRequired");
				// A file with no IsPasswordRequired value is rewritten with it set to true, and
				// the flag forces a fresh read so the added element is seen.
				if(String.IsNullOrEmpty(ispasswordreq))
				{
					CreatePasswordField(pathToFile);
					isPasswordReqExists = true;
				}
			}
			// The reload covers both a file just created by CreateDefault and a file just amended
			// by CreatePasswordField.
			if(doc == null || isPasswordReqExists)
			{
				doc =new XPathDocument(pathToFile); 
				nav = doc.CreateNavigator();
			}

			userName = GetValueFromXml(nav, "/LoginInfo/LoginID");
			password = GetValueFromXml(nav, "/LoginInfo/Password");
			firstName = GetValueFromXml(nav, "/LoginInfo/FirstName");
			lastName = GetValueFromXml(nav, "/LoginInfo/LastName");
			initials = GetValueFromXml(nav, "/LoginInfo/Initials");
			location = GetValueFromXml(nav, "/LoginInfo/Location");
			question = GetValueFromXml(nav, "/LoginInfo/Question");
			answer = GetValueFromXml(nav, "/LoginInfo/Answer");
			isguest = GetValueFromXml(nav, "/LoginInfo/IsGuest");
			// Read again from the possibly reloaded navigator, so ispasswordreq matches the file
			// as it now stands.
			ispasswordreq = GetValueFromXml(nav, "/LoginInfo/IsPasswordRequired");
		}
	
		#endregion
		#region Create Helpers
		/// <summary>
		/// Loads the file with external resolution turned off, appends IsPasswordRequired=true to
		/// the root element, and saves it back in place, keeping every other element.
		/// </summary>
		private void CreatePasswordField(string strPath)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			FileStream fs = File.Open(strPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			if(fs != null)
			{
				XmlTextReader xtr = new XmlTextReader(fs);
				xtr.XmlResolver = null;
				doc.Load(xtr);
				fs.Close();
			}
			XmlDocumentFragment node = doc.CreateDocumentFragment();
			node.InnerXml = "<IsPasswordRequired>true</IsPasswordRequired>";
			doc.DocumentElement.AppendChild(node);
			doc.Save(strPath);
		}
		/// <summary>
		/// A null or empty value still produces an element, which later loads back as an empty
		/// string. Item(1) is the LoginInfo root, because item 0 is the XML declaration.
		/// </summary>
		private void WriteXmlValue(string name, string value)
		{
			XmlElement xmlelement = m_document.CreateElement("", name, "");
			if(!String.IsNullOrEmpty(value))				
				xmlelement.InnerText = value;
			m_document.ChildNodes.Item(1).AppendChild(xmlelement);			
		}
		public void CreateDefault()
		{
			m_document = new XmlDocument();
			XmlNode node = m_document.CreateNode(XmlNodeType.XmlDeclaration, "", "");
			m_document.AppendChild(node);
			XmlElement xmldocroot = m_document.CreateElement("", "LoginInfo", "");
			m_document.AppendChild(xmldocroot);
			// The default user is guest, with IsGuest and IsPasswordRequired both true and every
			// other element empty.
			WriteXmlValue("LoginID", "guest");
			WriteXmlValue("Password", null);
			WriteXmlValue("FirstName", null);
			WriteXmlValue("LastName", null);
			WriteXmlValue("Initials", null);
			WriteXmlValue("Location", null);
			WriteXmlValue("Question", null);
			WriteXmlValue("Answer", null);
			WriteXmlValue("IsGuest", "true");
			WriteXmlValue("IsPasswordRequired", "true");
			CloseFile();
		}
		/// <summary>
		/// Writes the current values back to Login.xml (frmStandaloneUserSetup).
		/// </summary>
		public void Save()
		{
			// Every field is written, empty or not, so the saved file always has the full set of
			// elements; the old file is replaced, not edited.
			m_document = new XmlDocument();
			m_document.AppendChild(m_document.CreateNode(XmlNodeType.XmlDeclaration, "", ""));
			m_document.AppendChild(m_document.CreateElement("", "LoginInfo", ""));
			WriteXmlValue("LoginID", userName);
			WriteXmlValue("Password", password);
			WriteXmlValue("FirstName", firstName);
			WriteXmlValue("LastName", lastName);
			WriteXmlValue("Initials", initials);
			WriteXmlValue("Location", location);
			WriteXmlValue("Question", question);
			WriteXmlValue("Answer", answer);
			WriteXmlValue("IsGuest", isguest);
			WriteXmlValue("IsPasswordRequired", ispasswordreq);
			CloseFile();
		}
		/// <summary>
		/// Creates the version folder if needed, then overwrites Login.xml with m_document,
		/// indented four spaces. Any exception is printed and logged but not rethrown, so callers
		/// are not told when the write fails.
		/// </summary>
		private void CloseFile()
		{
			try
			{
				if (!Directory.Exists(FOLDERPATH))
				   Directory.CreateDirectory(FOLDERPATH);
				// filename is the name of the xml file
				string pathToFile = System.IO.Path.Combine(FOLDERPATH, FILENAME);
				XmlTextWriter writer = new XmlTextWriter(pathToFile, System.Text.Encoding.ASCII);
				// NAMESAPCES
				writer.Namespaces = true;
				// FORMATTING
				writer.Formatting = Formatting.Indented;
				// INDENTATION
				writer.Indentation = 4;
				// quotechar
				writer.QuoteChar = '\"';
				m_document.WriteTo(writer);
				writer.Close();
			}
			catch(Exception ex)
			{
				System.Console.WriteLine(ex.Message);
                Logger.Log(ex.StackTrace, LogLevel.Error);
			}
		}
		#endregion
	}
}
