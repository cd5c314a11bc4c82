/*
 * Reads the XPeriment format version from the root tag and hands design building to the parser for
 * that version. It also offers tolerant number parsing.
 */
using System;

namespace XPeriment.xml {
	class XmlParser {
		private string version = "0.0";
		private string xml = "";
		public XmlParser(string XML ) {
			this.xml = XML;
			findVersion();
		}
		public void makeDesign(Design targetDesign, string userName){
			
			if(version == "1.0"){
				XmlParser_1_0 parser = new XmlParser_1_0(this.xml);
				parser.makeDesign(targetDesign, userName);
				return;
			}
			targetDesign = null;
		}
		private void findVersion(){
			int start = xml.IndexOf("<XPeriment");
			int end = xml.IndexOf(">", start + 1);
			string header = xml.Substring(start, end - start);
			int lastSlash = header.LastIndexOf("/");
			int lastQuatation = header.LastIndexOf("\"");
			// The version is the text between the header's last slash and its last quote, so a
			// header ending in /1.0 followed by a quote yields 1.0.
			version = header.Substring(lastSlash + 1, lastQuatation - lastSlash - 1);
		}
		public double toDouble(string s) {
			double d = double.NaN;
			try{
				d = s == null ? 0 : double.Parse(s, System.Globalization.NumberStyles.Float);
			}catch(Exception){
				
				// When parsing fails, the decimal separator is swapped, so "2.5" is retried as
				// "2,5" under Convert's culture rules.
				if(s.IndexOf(".") >= 0) d = Convert.ToDouble(s.Replace(".", ","));
				else if(s.IndexOf(",") >= 0) d = Convert.ToDouble(s.Replace(",", "."));
				
			}

			
			return d;
		}
		
	}
}
