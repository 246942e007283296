/*
 * Transaction ID plus a fixed-length array of revalidated keys; the array starts empty, so adding
 * keys means assigning a new array.
 */
namespace ElvoTor.RemoteController.DataModel
{
    public class RevalidatedKeysControllerInformation
    {
        public RevalidatedKeysControllerInformation()
        {
            TransactionID = "";
            RevalidatedKeys = new RevalidatedKey[0];
        }


        public string TransactionID { get; set; }
        public RevalidatedKey[] RevalidatedKeys { get; set; }

    }
}
