/*
 * Holds a firmware image with its system ID, firmware type and version. The properties do no
 * checks and raise no notifications.
 */
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.EncryptedFirmwares;
using System;

namespace ElvoTor.DataModel
{
    public class EncryptedFirmware
    {

        private int _idSystem;
        private EncryptedFirmwareType _type;
        /// <summary>
        /// Version starts as a new FirmwareVersion, while Firmware stays null until it is set.
        /// </summary>
        private FirmwareVersion _version = new FirmwareVersion();
        private byte[] _firmware;

        public EncryptedFirmware()
        {
        }

        public int IDSystem
        {
            get { return _idSystem; }
            set { _idSystem = value; }
        }

        public EncryptedFirmwareType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public FirmwareVersion Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public byte[] Firmware
        {
            get { return _firmware; }
            set { _firmware = value; }
        }

    }
}
