/*
 * Builds a one-line log identity for an encrypted firmware from the text of its Type and its three
 * version parts.
 */
using ElvoTor.DataModel;
using System;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class EncryptedFirmwareCustomIDGenerator
    {
        public EncryptedFirmwareCustomIDGenerator()
        {
        }

        public string GenerateCustomIdentity(EncryptedFirmware encryptedFirmware)
        {
            string generatedID = "Firmware: ";
            generatedID += encryptedFirmware.Type.ToString() + ", ";

            generatedID += "Version: ";

            // Joins Major, Minor and Stamp with dots. For example, Major 2, Minor 1 and Stamp 40
            // give "Firmware: <type>, Version: 2.1.40".
            generatedID += encryptedFirmware.Version.Major.ToString() + "." + encryptedFirmware.Version.Minor.ToString() + "." + encryptedFirmware.Version.Stamp.ToString();

            return generatedID;
        }
    }
}
