/*
 * Carries an electronic key's identifying values, the typed AACode and FCode, MKS, GR and UID,
 * together with its revalidation data: when revalidation ends, a WallPDTransactionID and the
 * RevalidationCommand string.
 */
using System;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Types.CLIQ;

namespace ElvoTor.RemoteController.DataModel
{
    public class RevalidableElectronicKey
    {
        /// <summary>
        /// Defaults use the None members of both code enums, zero for GR and UID, empty strings,
        /// and DateTime.MinValue for EndRevalidation, so no field is left null.
        /// </summary>
        public RevalidableElectronicKey()
        {
                AACode = CLIQAACode.None;
                MKS = "";
                FCode = CLIQAPIFCode.None;
                GR = 0;
                UID = 0;
                EndRevalidation = DateTime.MinValue;
                WallPDTransactionID = "";
                RevalidationCommand = "";
            }

        /// <summary>
        /// Copies every argument into its property as given, with no checks.
        /// </summary>
        public RevalidableElectronicKey(CLIQAACode aaCode, string mks, CLIQAPIFCode fCode, int gr, int uid, DateTime endRevalidation, string wallPDTransactionID, string revalidationCommand)
        {
            AACode = aaCode;
            MKS = mks;
            FCode = fCode;
            GR = gr;
            UID = uid;
            EndRevalidation = endRevalidation;
            WallPDTransactionID = wallPDTransactionID;
            RevalidationCommand = revalidationCommand;
        }

        public CLIQAACode AACode { get; set; }

        public string MKS { get; set; }

        public CLIQAPIFCode FCode { get; set; }

        public int GR { get; set; }

        public int UID { get; set; }

        public DateTime EndRevalidation { get; set; }

        public string WallPDTransactionID { get; set; }

        public string RevalidationCommand { get; set; }
    }
}
