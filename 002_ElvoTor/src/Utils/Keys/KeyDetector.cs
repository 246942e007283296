/*
 * Reads which electronic key sits in the key port and reports how it relates to the key currently
 * being edited. Detect starts a background task that reads the key identity and checks it against
 * the configured AA code, the current system number, the allowed FCode values and the stored keys.
 * The task then posts a KeyDetectorResult, wrapped in a DynamicKeyDetectorResultParameter, to the
 * parameter manager. Detect does not wait for that task. It returns whatever result parameter is
 * stored at that moment, or a None result. The static IsReading flag marks a read in progress so
 * that later calls skip starting another.
 */
using ElvoTor.Context;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Parameters.Keys;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.Lockchart;
using ElvoTor.Utils.DependencyInjection;
using System.Threading.Tasks;
using ElvoTor.CLIQApi.Parts.DataModel;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Types;
using ElvoTor.Types.Keys;

namespace ElvoTor.Utils.Keys
{
	public class KeyDetector
	{
		/// <summary>
		/// The services below are resolved from the service locator on first use and kept in these
		/// per-instance fields.
		/// </summary>
		private ICLIQAPI _CLIQAPI;
		/// <summary>
		/// Static, so it is shared by every KeyDetector. It is true while a background read runs
		/// and is reset in the finally block.
		/// </summary>
		private static bool IsReading;
		private IParameterManager _ParameterManager;
		private IConfigurationService _ConfigurationService;
		private IElectronicKeysService _ElectronicKeyService;
		private IDynamicKeyJobsService _DynamicKeyJobService;
		private ICLIQAPIComPort _ComPort;

		private ICLIQAPI CLIQAPI
		{
			get
			{
				if (_CLIQAPI == null)
				{
					_CLIQAPI = ServiceLocator.Current.GetService<ICLIQAPI>();
				}

				return _CLIQAPI;
			}
		}

		private IParameterManager ParameterManager
		{
			get
			{
				if (_ParameterManager == null)
				{
					_ParameterManager = ServiceLocator.Current.GetService<IParameterManager>();
				}

				return _ParameterManager;
			}
		}

		private IConfigurationService ConfigurationService
		{
			get
			{
				if (_ConfigurationService == null)
				{
					_ConfigurationService = ServiceLocator.Current.GetService<IConfigurationService>();
				}

				return _ConfigurationService;
			}
		}

		private IElectronicKeysService ElectronicKeyService
		{
			get
			{
				if (_ElectronicKeyService == null)
				{
					_ElectronicKeyService = ServiceLocator.Current.GetService<IElectronicKeysService>();
				}

				return _ElectronicKeyService;
			}
		}


		private IDynamicKeyJobsService DynamicKeyJobService
		{
			get
			{
				if (_DynamicKeyJobService == null)
				{
					_DynamicKeyJobService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>();
				}

				return _DynamicKeyJobService;
			}
		}

		private ICLIQAPIComPort ComPort
		{
			get
			{
				if (_ComPort == null)
				{
					_ComPort = ServiceLocator.Current.GetService<ICLIQAPIComPort>();
				}

				return _ComPort;
			}
		}


        /// <summary>
        /// Serializes Detect calls on this instance only; other instances have their own lock.
        /// </summary>
        private object _Lock = new object();

        public KeyDetectorResult Detect()
        {

            // While a read is running, report Checking with the edited key as both old and new
            // key, and start no other read.
            if (IsReading)
            {
                return new KeyDetectorResult(ProgramContext.Current.Lockchart.KeyBeingEdited, ProgramContext.Current.Lockchart.KeyBeingEdited, KeyDetectorStatus.Checking);
            }

            // No read starts while a CLIQAPICommunicationTransaction is open; the caller gets
            // status None with the edited key unchanged.
            if (CLIQAPICommunicationTransaction.InTransaction)
            {
                return new KeyDetectorResult(ProgramContext.Current.Lockchart.KeyBeingEdited, ProgramContext.Current.Lockchart.KeyBeingEdited, KeyDetectorStatus.None);
            }

            lock (_Lock)
            {
                // Captured before the task starts, so every result compares against the key that
                // was being edited at call time.
                ElectronicKey oldKey = ProgramContext.Current.Lockchart.KeyBeingEdited;

                var t = Task.Run(
                () =>
                {
                    // Checked again inside the task, because another call may have started a read
                    // after the outer check.
                    if (IsReading)
                    {
                        return;
                    }

                    IsReading = true;

                    try
                    {
                        CLIQAPIElementIdentity key = null;
                        try
                        {
                            // Any exception from the read is swallowed and leaves key null, so a
                            // failed read is reported the same way as an empty port.
                            key = CLIQAPI.Information.ReadElementIdentity(CLIQAPIPDPort.Key);
                        }
                        catch
                        {

                        }

                        // With no key read, the result is KeyRemoved if a key was being edited,
                        // otherwise KeyNotDetected.
                        if (key == null)
                        {
                            if (oldKey != null)
                            {
                                ParameterManager.AddParameter(new DynamicKeyDetectorResultParameter(new KeyDetectorResult(oldKey, null, KeyDetectorStatus.KeyRemoved)));
                            }
                            else
                            {
                                ParameterManager.AddParameter(new DynamicKeyDetectorResultParameter(new KeyDetectorResult(null, null, KeyDetectorStatus.KeyNotDetected)));
                            }
                            return;
                        }

                        // The key is valid only if its AACompany matches the configured AA code,
                        // its MKS matches the current system number, and its FCode is NormalKey or
                        // DynamicKey. Each later check runs only if the earlier ones passed.
                        bool isvalid = true;
                        if ((int)key.AACompany != (int)ConfigurationService.Configuration.AACode.Value)
                        {
                            isvalid = false;
                        }
                        if (isvalid)
                        {
                            if (key.MKS != ProgramContext.Current.System.CurrentSystem.SystemNumber)
                            {
                                isvalid = false;
                            }
                        }
                        if (isvalid)
                        {
                            if ((key.FCode != CLIQAPIFCode.NormalKey) && (key.FCode != CLIQAPIFCode.DynamicKey))
                            {
                                isvalid = false;
                            }
                        }
                        if (!isvalid)
                        {
                            ParameterManager.AddParameter(new DynamicKeyDetectorResultParameter(new KeyDetectorResult(oldKey, null, KeyDetectorStatus.KeyNotValid)));
                            return;
                        }
                        // The key must also exist among the current system's stored keys, found by
                        // its Group and UID; an unknown key is KeyNotValid.
                        ElectronicKey newDynamicKey = ElectronicKeyService.GetElectronicKeyByCLIQOIdentity(ProgramContext.Current.System.CurrentSystem.ID, key.Group, key.UID);

                        if (newDynamicKey == null)
                        {
                            ParameterManager.AddParameter(new DynamicKeyDetectorResultParameter(new KeyDetectorResult(oldKey, null, KeyDetectorStatus.KeyNotValid)));
                            return;
                        }

                        // Only InStock, HandedOut, Lost and Broken keys are accepted; any other
                        // status gives KeyNotValid.
                        if ((newDynamicKey.Status != KeyStatus.InStock) &&
                            (newDynamicKey.Status != KeyStatus.HandedOut) &&
                            (newDynamicKey.Status != KeyStatus.Lost) &&
                            (newDynamicKey.Status != KeyStatus.Broken))
                        {
                            ParameterManager.AddParameter(new DynamicKeyDetectorResultParameter(new KeyDetectorResult(oldKey, null, KeyDetectorStatus.KeyNotValid)));
                            return;
                        }

                        // With no key being edited, any accepted key is KeyInserted. Otherwise the
                        // IDs decide: the same ID gives KeyNotChanged with the old key as both old
                        // and new, and a different ID gives KeyChanged.
                        if (oldKey == null)
                        {
                            ParameterManager.AddParameter(new DynamicKeyDetectorResultParameter(new KeyDetectorResult(oldKey, newDynamicKey, KeyDetectorStatus.KeyInserted)));
                            return;
                        }

                        if (oldKey.ID == newDynamicKey.ID)
                        {
                            ParameterManager.AddParameter(new DynamicKeyDetectorResultParameter(new KeyDetectorResult(oldKey, oldKey, KeyDetectorStatus.KeyNotChanged)));
                            return;
                        }

                        ParameterManager.AddParameter(new DynamicKeyDetectorResultParameter(new KeyDetectorResult(oldKey, newDynamicKey, KeyDetectorStatus.KeyChanged)));
                    }
                    catch
                    {

                    }
                    finally
                    {
                        // Reset in finally so that an early return or an exception still lets a
                        // later Detect start a read; an exception after the read posts no result.
                        IsReading = false;
                    }
                });

                // The task is not awaited, so this returns the most recently stored result, which
                // can come from an earlier read.
                if (ParameterManager
                        .ExistsParameter<DynamicKeyDetectorResultParameter>())
                {
                    return ParameterManager
                        .GetParameter<DynamicKeyDetectorResultParameter>().Result;
                }

                // With no stored result, the status is None and the edited key is both old and new
                // key.
                return new KeyDetectorResult(oldKey, oldKey, KeyDetectorStatus.None);
            }
        }
    }
}
