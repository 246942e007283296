/*
 * Carries certificate and private content strings for the wall PD given by Group and UID; all
 * fields default to zero or empty.
 */
namespace ElvoTor.RemoteController.DataModel
{
	public class WallPDCertificateRenewalInformation
	{
		public WallPDCertificateRenewalInformation()
		{
			Group = 0;
			UID = 0;
			CertContent = "";
			PrivateContent = "";
		}


		public int Group { get; set; }
		public int UID { get; set; }
		public string CertContent { get; set; }
		public string PrivateContent { get; set; }
	}
}
