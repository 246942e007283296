/*
 * Holds the hostname and magic information string of one result, both starting empty.
 */
namespace ElvoTor.RemoteController.DataModel
{
    public class AutodiscoverControllerResult
    {

        /// <summary>
        /// Empty strings, not null, until a caller sets them.
        /// </summary>
        public AutodiscoverControllerResult()
        {
            Hostname = "";
            MagicInfo = "";
        }

        private string m_Hostname;
        private string m_MagicInfo;

        public string Hostname
        {
            get{ return m_Hostname; }
            set{m_Hostname = value;}
        }
        
        
        public string MagicInfo
        {
            get { return m_MagicInfo; }
            set { m_MagicInfo = value; }
        }
        
        
    }
}
