/*
 * One encoding detection result: language, code page, share of the document, and confidence.
 */
namespace PritaNix.Interop {
	internal struct DetectEncodingInfo {
		public int nLangID;
		public int nCodePage;
		public int nDocPercent;
		public int nConfidence;
	}
}
