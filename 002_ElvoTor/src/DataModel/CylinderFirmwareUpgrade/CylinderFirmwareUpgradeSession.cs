/*
 * Holds one cylinder firmware upgrade session: the CKey it belongs to and when it took place. The
 * CKey object is loaded on first read by a lazy finder from IDSystem and IDCKey, then cached until
 * IDCKey changes. Each setter skips unchanged values and raises change notifications otherwise.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Utils;
using ElvoTor.Utils.LazyFinders;
using System;

namespace ElvoTor.DataModel.CylinderFirmwareUpgrade
{
    public class CylinderFirmwareUpgradeSession : SystemIndexedEntity<int>
    {
        public CylinderFirmwareUpgradeSession()
        {
        }

        #region Properties

        private int _IDCKey;
        public int IDCKey
        {
            get
            {
                return _IDCKey;
            }
            set
            {
                // An equal value returns early, so no notifications fire.
                if (_IDCKey == value)
                    return;

                _IDCKey = value;
                // Dropping the cached CKey makes the next read fetch the new id, and both names
                // are raised so bindings of either refresh.
                _CKey = null;
                this.Changed(PropertyNames.CylinderFirmwareUpgradeSession_IDCKey);
                this.Changed(PropertyNames.CylinderFirmwareUpgradeSession_CKey);
            }
        }

        private CKey _CKey;
        public CKey CKey
        {
            get
            {
                if (_CKey == null)
                {
                    // The lookup also uses IDSystem, so IDSystem must be set before the first
                    // read; a null result is not kept, so later reads retry.
                    _CKey = new CKeyLazyFinder().Get(this.IDSystem, IDCKey);
                }
                return _CKey;
            }
        }

        private DateTime _SessionDateTime = DateTime.MinValue;
        public DateTime SessionDateTime
        {
            get
            {
                return _SessionDateTime;
            }
            set
            {
                if (_SessionDateTime == value)
                    return;

                _SessionDateTime = value;
                this.Changed(PropertyNames.CylinderFirmwareUpgradeSession_SessionDateTime);
            }
        }

        #endregion

    }
}
